/*
 * Mesh effect that draws text with an outline and an optional drop shadow by copying the vertex
 * stream. There is one copy per offset in outlineMatrix and one more for the shadow. Each copy is
 * moved and recoloured, with the original glyphs drawn last so they sit on top. Vertex lists are
 * taken from a static pool and pushed back after each rebuild. Every property setter marks the
 * graphic's vertices dirty so the change is redrawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Minerel.GUI
{
    /// <summary>
    /// TextにShadowかOutlineを付ける
    /// </summary>
    [AddComponentMenu("UI/Effects/OutlineEX")]
    public class TextOutlineEX : BaseMeshEffect
    {
        /// <summary>
        /// Reused across all instances and rebuilds; each list is cleared when popped and returned
        /// after AddUIVertexTriangleStream has read it.
        /// </summary>
        private static readonly Stack<List<UIVertex>> verticesPool = new Stack<List<UIVertex>>();

        [SerializeField, FormerlySerializedAs("_outlineColor")]
        private Color outlineColor = Color.black;

        [SerializeField, FormerlySerializedAs("_outlineThick")]
        private float outlineThick = 1f;

        [SerializeField, FormerlySerializedAs("_isShadow")]
        private bool isShadow = false;

        [FormerlySerializedAs("_shadowColor")]
        [SerializeField]
        private Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField, FormerlySerializedAs("_shadowDistance")]
        private Vector2 shadowDistance = new Vector2(2, -2);

        /// <summary>
        /// The eight unit offsets around a point; each is scaled by OutlineThick, so a thickness of
        /// 2 gives (-2,-2) and (0,-2), and so on.
        /// </summary>
        private static readonly Vector2[] outlineMatrix = {
            new Vector2(-1f,-1f),
            new Vector2( 0f,-1f),
            new Vector2( 1f,-1f),
            new Vector2( 1f, 0f),
            new Vector2( 1f, 1f),
            new Vector2( 0f, 1f),
            new Vector2(-1f, 1f),
            new Vector2(-1f, 0f)
        };

        protected TextOutlineEX()
        {
        }

        public Color OutlineColor
        {
            get { return outlineColor; }
            set
            {
                outlineColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public float OutlineThick
        {
            get { return outlineThick; }
            set
            {
                outlineThick = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public bool IsShadow
        {
            get { return isShadow; }
            set
            {
                isShadow = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Color ShadowColor
        {
            get { return shadowColor; }
            set
            {
                shadowColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Vector2 ShadowDistance
        {
            get { return shadowDistance; }
            set
            {
                shadowDistance = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        /// <summary>
        /// For each index in [start, end), appends an untouched copy of the vertex at the end of
        /// the list, then moves and recolours the vertex in place. The appended copies become the
        /// input of the next pass, and the moved ones stay behind it in draw order.
        /// </summary>
        private void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, Vector2 distance)
        {
            for (int i = start; i < end; ++i)
            {
                var vt = verts[i];
                verts.Add(vt);

                var v = vt.position;
                v.x += distance.x;
                v.y += distance.y;
                vt.position = v;
                var newColor = color;
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            List<UIVertex> beginVerts;

            if (verticesPool.Count > 0)
            {
                beginVerts = verticesPool.Pop();
                beginVerts.Clear();
            }
            else
            {
                beginVerts = new List<UIVertex>();
            }

            vh.GetUIVertexStream(beginVerts);

            // Without a shadow, one pass per outline offset gives 8 passes; with a shadow there
            // are 9.
            int matrixCount = outlineMatrix.Length + (isShadow ? 1 : 0);
            // Each pass adds one copy of the original vertices, plus the originals themselves; 6
            // vertices (one quad) with a shadow gives 6 × 10 = 60.
            int matrixVerticesCount = (beginVerts.Count * (matrixCount + 1));
            // すべてのパスを展開した時のUIVertexの要素数を求める
            if (beginVerts.Capacity < matrixVerticesCount)
            {
                beginVerts.Capacity = matrixVerticesCount;
            }
            // Shadow,Outlineを描く順序を変更しAddする位置やOffsetを削減
            int start = 0;
            int end = 0;
            // Drawing the shadow first keeps it beneath the outline. After this pass the list is
            // [shadow][originals].
            if (isShadow)
            {
                start = end;
                end = beginVerts.Count;
                ApplyShadowZeroAlloc(beginVerts, shadowColor, start, end, shadowDistance);
            }

            // Each pass recolours the previous pass's originals and appends fresh copies, so after
            // eight passes the list is [shadow][outline 1..8][originals].
            for (int index = 0; index < outlineMatrix.Length; ++index)
            {
                start = end;
                end = beginVerts.Count;
                ApplyShadowZeroAlloc(beginVerts, outlineColor, start, end, outlineMatrix[index] * OutlineThick);
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(beginVerts);
            verticesPool.Push(beginVerts);
        }
    }
}
