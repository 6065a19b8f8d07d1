// Stand-in for Unity UI (uGUI): canvases, graphics, images, buttons, sliders and scroll views keep
// their state; the host reads them to print the screen and presses buttons by invoking onClick.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity's VertexHelper.Clear empties its vertex and
        /// index lists.
        /// </summary>
        public void Clear() { }
    }

    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public void SetNativeSize()
        {
            var rt = transform as RectTransform;
            if (m_Sprite != null && m_Sprite.texture != null && rt != null)
                rt.sizeDelta = new Vector2(m_Sprite.texture.width, m_Sprite.texture.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
        /// <summary>
        /// Clamps to 0..maxValue, as there is no minValue, and raises no onValueChanged; Unity's
        /// Slider clamps to minValue..maxValue and invokes that event.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0, m_MaxValue); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private float m_VerticalNormalizedPosition = 1;
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); } }
    }
}
