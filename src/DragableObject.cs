/*
 * Drags an object with a collider through Unity's mouse callbacks, keeping the grab offset. When
 * the object is released, it looks for a collider on a named layer to fold into. The static fields
 * keep the last dragged object and the last fold target across all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class DragableObject : MonoBehaviour
{
    public static GameObject itemBeginDragged;
    public static GameObject itemFolded;
    public Camera currentCamera;
    public Vector3 startPosition;

    private Vector3 screenSpace;
	private Vector3 offset;
	private Vector3 prePosition;
    private int MoveableCnt = 0;
    private bool isDragStarted;

	public Vector3 FingerHideOffset = Vector3.zero;

	public bool IsDragable = true;

    public bool UseFoldObject = true;
    public float FoldRadius = 1f;
    public string FoldTargetLayerName = string.Empty;

	public Action OnObjectClick;
	public Action<Vector2> OnDragging;
    public Action<GameObject> OnObjectFolded;
    public Action<bool> OnDragEnd;
    public Action RequestPanDisable;

    private Transform _transform;

    void Start()
    {
        // Recorded once at Start; dragging does not change it.
        startPosition = transform.position;
		isDragStarted = false;

        _transform = transform;
	}

	void OnMouseDown()
	{
        // A non-draggable object only invokes RequestPanDisable and records no drag state.
        if (!IsDragable)
        {
            if (RequestPanDisable != null)
                RequestPanDisable.Invoke();
            return;
        }

        // A first touch that begins over a UI element is ignored, so no drag starts through the
        // UI.
        if (Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{
					Debug.Log("Touched the UI");
					return;
				}
			}
		}

		isDragStarted = true;
        itemBeginDragged = this.gameObject;
		
        screenSpace = currentCamera.WorldToScreenPoint(_transform.position);
		// The offset keeps the grabbed point under the pointer at the object's screen depth, and
		// FingerHideOffset shifts the object further by that vector.
		offset = _transform.position - currentCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) + this.FingerHideOffset;
        prePosition = _transform.position;

		if(OnObjectClick != null)
		{
			OnObjectClick.Invoke();
		}
	}

	void OnMouseDrag()
    {
        if (!isDragStarted || !IsDragable)
            return;
        Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);

        Vector3 curPosition = currentCamera.ScreenToWorldPoint(curScreenSpace) + offset;
        // Movement since the last drag call, in world units; the Vector2 conversion drops z.
        Vector2 positionOffset = curPosition - prePosition;

        _transform.position = curPosition;
		prePosition = curPosition;

        if(OnDragging != null)
		{
			OnDragging.Invoke(positionOffset);
        }
	}

    void OnMouseUp()
    {
        bool folded = false;

        if (this.isDragStarted)
        {
            this.isDragStarted = false;

            if (this.UseFoldObject)
            {
                Collider2D[] cols =
                            Physics2D.OverlapCircleAll(_transform.position, this.FoldRadius);

                for (int i = 0; i < cols.Length; ++i)
                {
                    // NameToLayer returns -1 for an unknown or empty name, and then no collider
                    // matches. The object's own collider is skipped, and only the first match is
                    // used.
                    if (cols[i].gameObject.layer == LayerMask.NameToLayer(this.FoldTargetLayerName))
                    {
                        if (cols[i].gameObject == this.gameObject)
                            continue;

                        GameObject foldTarget = cols[i].gameObject;
                        itemFolded = foldTarget;

                        if (OnObjectFolded != null)
                        {
                            OnObjectFolded.Invoke(foldTarget);
                        }                        

                        folded = true;
                        break;
                    }
                }
            }
        }

        // Fires on every release, with false when no drag had started or nothing was folded.
        if (OnDragEnd != null)
            OnDragEnd.Invoke(folded);
    }
}
