// Stand-in for the Unity UI package (UnityEngine.UI, UnityEngine.EventSystems): components that keep their values only.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type { Filled = 3 }
        public enum FillMethod { Vertical = 1, Radial360 = 4 }
        public enum Origin360 { Top = 2 }
        public enum OriginVertical { Bottom }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>The target graphic as an Image; when none is set, this object's Image (as the editor sets it).</summary>
        public Image image
        {
            get { if (targetGraphic == null) targetGraphic = GetComponent<Image>(); return targetGraphic as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                // Clamps into the range as Unity's slider does, but this stub has no
                // onValueChanged for Unity to invoke.
                float v = Mathf.Clamp(value, minValue, maxValue);
                current = v;
            }
        }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public abstract class LayoutGroup : MonoBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;

        /// <summary>
        /// Always false, unlike Unity, which reports whether the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
