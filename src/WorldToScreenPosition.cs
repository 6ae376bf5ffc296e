/*
 * Moves this object every frame to the main camera's screen point of TargetWorldObject.
 */
using UnityEngine;

public class WorldToScreenPosition : MonoBehaviour
{
    public GameObject TargetWorldObject;

    void Update()
    {
        transform.position = Camera.main.WorldToScreenPoint(TargetWorldObject.transform.position);
    }
}
