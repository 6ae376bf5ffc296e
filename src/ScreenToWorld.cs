/*
 * Keeps a UI element over a world object. On an overlay canvas it moves to the object's screen
 * point; otherwise it takes the object's world position. Placement runs once on enable and, with
 * Always set, again every frame.
 */
using UnityEngine;

public class ScreenToWorld : MonoBehaviour
{
    public Canvas canvas;
    public Camera TargetCamera;
    public GameObject worldObject;
    public bool Always = false;
    bool canAlways;
    private void OnEnable()
    {
        // Both worldObject and TargetCamera must be set, though the projection itself goes through
        // Camera.main.
        if (worldObject != null && TargetCamera != null)
        {
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                transform.position = Camera.main.WorldToScreenPoint(worldObject.transform.position);
            }
            else
            {
                transform.position = worldObject.transform.position;
            }
        }
    }
    void Update()
    {
        if (Always && worldObject != null && TargetCamera != null)
        {
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                transform.SetPositionAndRotation(Camera.main.WorldToScreenPoint(worldObject.transform.position), Quaternion.identity);
            }
            else
            {
                transform.SetPositionAndRotation(worldObject.transform.position, Quaternion.identity);
            }
        }
    }
}
