// Stand-in for the Unity engine (UnityEngine): the rectangle of a UI object. It keeps its anchors, pivot and
// size; its rect follows from them and from its parent's rect, and its anchored position is its local
// position measured from the point that its anchors and pivot set within the parent.
using System;

namespace UnityEngine
{
    public partial class RectTransform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        private Rect parentRect
        {
            get
            {
                var parentRectTransform = parent as RectTransform;
                return parentRectTransform != null ? parentRectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        // Where anchoredPosition (0, 0) lies in the parent's space.
        private Vector2 anchorReference
        {
            get
            {
                Rect p = parentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(p.x + p.width * ax, p.y + p.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = anchorReference;
                Vector3 local = localPosition;
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                Vector2 reference = anchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 position = anchoredPosition;
                return new Vector3(position.x, position.y, localPosition.z);
            }
            set
            {
                Vector2 reference = anchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, value.z);
            }
        }

        // A root canvas drawn on the screen spans the screen.
        public Rect rect
        {
            get
            {
                if (!(parent is RectTransform))
                {
                    foreach (var canvas in GetComponents<Canvas>())
                    {
                        if (canvas.renderMode != RenderMode.WorldSpace)
                        {
                            float scale = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
                            return new Rect(-m_Pivot.x * Screen.width / scale, -m_Pivot.y * Screen.height / scale, Screen.width / scale, Screen.height / scale);
                        }
                    }
                }
                Rect p = parentRect;
                float width = p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float height = p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        // The lower-left corner's distance from the lower-left anchor.
        public Vector2 offsetMin
        {
            get
            {
                Vector2 position = anchoredPosition;
                return new Vector2(position.x - m_SizeDelta.x * m_Pivot.x, position.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 max = offsetMax;
                m_SizeDelta = new Vector2(max.x - value.x, max.y - value.y);
                anchoredPosition = new Vector2(value.x + m_SizeDelta.x * m_Pivot.x, value.y + m_SizeDelta.y * m_Pivot.y);
            }
        }

        // The upper-right corner's distance from the upper-right anchor.
        public Vector2 offsetMax
        {
            get
            {
                Vector2 position = anchoredPosition;
                return new Vector2(position.x + m_SizeDelta.x * (1f - m_Pivot.x), position.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 min = offsetMin;
                m_SizeDelta = new Vector2(value.x - min.x, value.y - min.y);
                anchoredPosition = new Vector2(min.x + m_SizeDelta.x * m_Pivot.x, min.y + m_SizeDelta.y * m_Pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect p = parentRect;
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - p.width * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                m_SizeDelta.y = size - p.height * (m_AnchorMax.y - m_AnchorMin.y);
            }
        }

        // Corners clockwise from the lower left, in this object's space.
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void ForceUpdateRectTransforms() { }
    }

    public static class RectTransformUtility
    {
        // The screen point on the plane of the rect, in the rect's own space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 worldPoint = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            Vector3 local = rect.InverseTransformPoint(worldPoint);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
