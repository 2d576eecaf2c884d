// Stand-in for Unity UI (UnityEngine.UI): the components hold the values the game sets; Button and Toggle call
// their listeners when their events are invoked. Nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, which scales the sprite's pixel size by pixelsPerUnit and first sets anchorMax
    /// to anchorMin, this stub copies the pixel size as it is and leaves the anchors alone.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;

        // The sprite's size in pixels becomes the rect's size.
        public void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public int resizeTextMaxSize { get; set; } = 40;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow
    {
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        // on until set, as a new Toggle in Unity
        bool m_IsOn = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // A change of value tells the listeners.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class Scrollbar : Selectable
    {
        public float size { get; set; } = 0.2f;
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Setting text here only stores it, unlike Unity's InputField, whose setter also applies
        /// its character limit and content type and calls onValueChanged.
        /// </summary>
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float elasticity { get; set; } = 0.1f;
        public Vector2 velocity { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }

        // the mouse wheel: nothing scrolls here
        public virtual void OnScroll(PointerEventData data) { }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
