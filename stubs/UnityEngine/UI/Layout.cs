// Stand-in for the Unity engine (UnityEngine.UI): scrolling, layout, canvas scaling, raycasting and the
// effects. They hold their settings; nothing is laid out on a screen.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only ScrollRect acts: setting a normalized position moves its content, sets its scrollbar
    /// and raises its event. The other classes hold values that no layout pass ever reads.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        // Named as the children of a scroll view made in the editor, so that blank ones read the same.
        [SerializeField] private RectTransform Content;
        [SerializeField] private RectTransform Viewport;

        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;

        protected ScrollRect() { }

        public RectTransform content { get { return Content; } set { Content = value; } }
        public RectTransform viewport { get { return Viewport; } set { Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        private RectTransform viewRect
        {
            get { return Viewport != null ? Viewport : GetComponent<RectTransform>(); }
        }

        // Moves the content so that the given share of what lies outside the view is before it
        // (0 is the left/bottom end, 1 the right/top end), as a scroll view does.
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (axis == 0)
            {
                m_NormalizedPosition.x = value;
            }
            else
            {
                m_NormalizedPosition.y = value;
            }
            if (Content != null && viewRect != null)
            {
                // Unity works from the content's and view's bounds, so any pivot or anchor is
                // handled. This offset assumes the content starts at the view's left and top
                // edges.
                Rect contentRect = Content.rect;
                Rect view = viewRect.rect;
                Vector2 position = Content.anchoredPosition;
                if (axis == 0)
                {
                    position.x = -value * Mathf.Max(0f, contentRect.width - view.width);
                }
                else
                {
                    position.y = (1f - value) * Mathf.Max(0f, contentRect.height - view.height);
                }
                Content.anchoredPosition = position;
            }
            Scrollbar scrollbar = axis == 0 ? horizontalScrollbar : verticalScrollbar;
            if (scrollbar != null)
            {
                scrollbar.SetValueWithoutNotify(value);
            }
            // Raised at once on every set, even when nothing changed, and twice when
            // normalizedPosition is set. Unity raises it from LateUpdate, once, after the content
            // has actually moved.
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        // Nothing moves by itself here, so there is no movement to stop.
        public virtual void StopMovement() { }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    /// <summary>
    /// Empty here. Unity's fitter resizes its rect to the content's minimum or preferred size, so
    /// nothing is resized in this stub.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }

    public static class LayoutRebuilder
    {
        // There is no layout to compute: the rects keep what they were given.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
        public float dynamicPixelsPerUnit { get; set; } = 1f;
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public class Shadow : BaseMeshEffect
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        protected Shadow() { }

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        // No mesh is built for a screen, so there is no copy to lay behind it.
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow
    {
        protected Outline() { }
    }
}

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
