// Stand-in for the Unity UI package (UnityEngine.UI, UnityEngine.EventSystems): components that keep their values only.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum Origin360 { Bottom, Right, Top, Left }
        public enum OriginVertical { Bottom, Top }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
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
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public float minValue, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }

    public abstract class LayoutGroup : MonoBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>What IsPointerOverGameObject answers; the host sets it while the pointer is over UI.</summary>
        public static bool Internal_PointerOverUI;
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;

        public bool IsPointerOverGameObject() { return Internal_PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Internal_PointerOverUI; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
