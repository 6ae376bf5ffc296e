// Stand-in for the Unity engine (UnityEngine): input that the host feeds each frame, with Unity's OnMouse* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these four keys exist in this stub, unlike Unity's full KeyCode enum; the numbers they
    /// carry are the same as Unity's.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, Space = 32,
        A = 97, D = 100
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Vector3 nextMouse;
        static bool nextHeld, mouseHeld, mouseDown, mouseUp;
        static Touch touch;
        static Collider2D pressed;

        public static Vector3 mousePosition { get; private set; }
        // The game is made for phones, where the finger drives the mouse: the mouse is also touch 0.
        public static int touchCount { get { return mouseHeld || mouseUp ? 1 : 0; } }

        /// <summary>
        /// The index is ignored in this stub: the single mouse-driven touch comes back for any
        /// index, unlike Unity, which throws for an index outside the current touches.
        /// </summary>
        public static Touch GetTouch(int index) { return touch; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked in this stub, so the right and middle buttons always read
        /// false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        // Host: the key is down during the next frame only.
        public static void PressKey(KeyCode key) { queued.Add(key); }

        // Host: the mouse position and left button state from the next frame start on.
        public static void SetMouse(Vector3 screenPosition, bool buttonHeld)
        {
            nextMouse = screenPosition;
            nextHeld = buttonHeld;
        }

        internal static void Internal_Reset()
        {
            queued.Clear(); down.Clear();
            nextHeld = mouseHeld = mouseDown = mouseUp = false;
            pressed = null;
        }

        internal static void Internal_BeginFrame()
        {
            down.UnionWith(queued);
            queued.Clear();

            mouseDown = nextHeld && !mouseHeld;
            mouseUp = !nextHeld && mouseHeld;
            bool moved = nextMouse.x != mousePosition.x || nextMouse.y != mousePosition.y;
            mouseHeld = nextHeld;
            mousePosition = nextMouse;
            touch.phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            touch.position = mousePosition;

            if (mouseDown)
            {
                pressed = HitUnderMouse();
                if (pressed) pressed.gameObject.Internal_SendEvent("OnMouseDown");
            }
            else if (mouseUp)
            {
                if (pressed)
                {
                    if (HitUnderMouse() == pressed) pressed.gameObject.Internal_SendEvent("OnMouseUpAsButton");
                    if (pressed) pressed.gameObject.Internal_SendEvent("OnMouseUp");
                }
                pressed = null;
            }
            else if (mouseHeld && pressed)
            {
                pressed.gameObject.Internal_SendEvent("OnMouseDrag");
            }
        }

        internal static void Internal_EndFrame()
        {
            down.Clear();
            mouseDown = mouseUp = false;
        }

        // The topmost collider under the mouse: highest sprite sorting order, then nearest z, then the last made.
        static Collider2D HitUnderMouse()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector2 point = cam.ScreenToWorldPoint(mousePosition);
            Collider2D best = null;
            int bestOrder = 0;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || !c.OverlapPoint(point)) continue;
                SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
                int order = sr != null ? sr.sortingOrder : int.MinValue;
                if (best == null || order > bestOrder) { best = c; bestOrder = order; continue; }
                if (order < bestOrder) continue;
                float z = c.transform.position.z, bestZ = best.transform.position.z;
                if (z < bestZ || (z == bestZ && c.gameObject.GetInstanceID() > best.gameObject.GetInstanceID()))
                    best = c;
            }
            return best;
        }
    }
}
