/*
 * Gives a UI Image rounded corners by rewriting its mesh. ModifyMesh branches on the image type. A
 * simple quad is rebuilt as four triangle fans around its center. For sliced (36 vertices) and
 * tiled (last 16 vertices) meshes, each enabled corner cell is collapsed to a point and an added
 * fan is drawn in its place. AddCorner builds each fan, and VertexSetter maps its positions
 * linearly onto UVs. The corner flags reach the enables array only through ResetEnables, which
 * runs in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Syviria.UIComponent
{
    [RequireComponent(typeof(Sprite))]
    public class BevelModifier : MonoBehaviour, IMeshModifier
    {
        [SerializeField] bool autoDivide;
        [SerializeField] float radius = 4;
        [SerializeField] int division = 2;
        [SerializeField] private bool leftBottom = true;
        [SerializeField] private bool leftTop = true;
        [SerializeField] private bool rightTop = true;
        [SerializeField] private bool rightBottom = true;
        /// <summary>
        /// Indexed in the same corner order as directions: left-bottom, left-top, right-top,
        /// right-bottom.
        /// </summary>
        private bool[] enables = new bool[4];

        public float Radius
        {
            get
            {
                // A negative radius is treated as 0, which gives square corners.
                return Mathf.Max(radius, 0);
            }
        }

        public int Division
        {
            get
            {
                // Auto division uses one segment per two units of radius, rounded up. For example,
                // radius 5 gives CeilToInt(2.5) = 3. A negative raw radius clamps to 0.
                return Mathf.Max(0,
                    autoDivide ? Mathf.CeilToInt(radius / 2) : division);
            }
        }

        /// <summary>
        /// A shared scratch buffer reused by every call. Its contents are only meaningful within
        /// the method that just filled it.
        /// </summary>
        static readonly UIVertex[] quad = new UIVertex[4];

        /// <summary>
        /// Each vector points outward toward its corner. AddCorner uses it both to place the arc
        /// center and, through the sign of x·y, to pick the triangle winding.
        /// </summary>
        static readonly Vector2[] directions =
        {
            new Vector2(-1, -1),
            new Vector2(-1, +1),
            new Vector2(+1, +1),
            new Vector2(+1, -1)
        };

        /// <summary>
        /// For each corner, the four vertex indices of that corner's cell. The first one listed
        /// becomes the fan's center and the third its outer corner.
        /// </summary>
        static readonly int[][] slicedCornerIndices =
        {
            new[]{ 2,  3,  0,  1 },
            new[]{11,  8,  9, 10 },
            new[]{32, 33, 34, 35 },
            new[]{25, 26, 27, 24 }
        };

        /// <summary>
        /// Offsets into the last 16 vertices of a tiled mesh, used the same way as the sliced
        /// table.
        /// </summary>
        static readonly int[][] tiledCornerIndices =
        {
            new[]{ 2,  3,  0,  1 },
            new[]{11,  8,  9, 10 },
            new[]{12, 13, 14, 15 },
            new[]{ 5,  6,  7,  4 }
        };

        private void Awake()
        {
            ResetEnables();
        }

        public void ModifyMesh(Mesh mesh) { }

        public void ModifyMesh(VertexHelper verts)
        {
            // An inactive or disabled component leaves the mesh untouched.
            if (!isActiveAndEnabled) return;

            var image = GetComponent<Image>();
            if (!image) return;
 
            // Other image types, such as Filled, pass through unchanged.
            switch (image.type)
            {
                case Image.Type.Simple:
                    ModifyMeshForSimple(verts);
                    break;
                case Image.Type.Sliced:
                    ModifyMeshForSliced(verts);
                    break;
                case Image.Type.Tiled:
                    ModifyMeshForTiled(verts);
                    break;
            }
        }

        private void ModifyMeshForSimple(VertexHelper verts)
        {
            // Only a plain four-vertex quad is handled. Any other count means the mesh is not the
            // expected simple quad.
            if (verts.currentVertCount != 4) return;

            verts.PopulateUIVertex(ref quad[0], 0);
            verts.PopulateUIVertex(ref quad[1], 1);
            verts.PopulateUIVertex(ref quad[2], 2);
            verts.PopulateUIVertex(ref quad[3], 3);

            verts.Clear();

            // The fans meet at the averaged center. UVs are averaged the same way, which holds
            // while UVs vary linearly across the quad.
            var position = (quad[0].position + quad[1].position + quad[2].position + quad[3].position) * 0.25f;

            var uv = (quad[0].uv0 + quad[1].uv0 + quad[2].uv0 + quad[3].uv0) * 0.25f;

            var r = Radius;
            var d = Division;

            for (var i = 0; i < 4; ++i)
            {
                var enable = enables[i];
                // A disabled corner gets radius 0 and division 0, so it becomes a square quadrant:
                // four vertices and two triangles.
                AddCorner(quad[i],
                    position, quad[i].position,
                    uv, quad[i].uv0,
                    directions[i], !enable ? 0 : r, !enable ? 0 : d,
                    verts);
            }
        }

        private void ModifyMeshForSliced(VertexHelper verts)
        {
            // 36 vertices is nine cells of four vertices each. Any other layout is left alone.
            if (verts.currentVertCount != 36) return;

            for (var i = 0; i < 4; ++i)
            {
                if (!enables[i])
                {
                    continue;
                }

                var indices = slicedCornerIndices[i];
                verts.PopulateUIVertex(ref quad[0], indices[0]);
                verts.PopulateUIVertex(ref quad[1], indices[1]);
                verts.PopulateUIVertex(ref quad[2], indices[2]);
                verts.PopulateUIVertex(ref quad[3], indices[3]);

                AddCorner(quad[0],
                    quad[0].position, quad[2].position,
                    quad[0].uv0, quad[2].uv0,
                    directions[i], Radius, Division,
                    verts);

                // Collapsing the cell's other three vertices onto its center turns the original
                // cell's triangles into zero-area ones, so only the added fan draws that corner.
                quad[1].position = quad[0].position;
                quad[2].position = quad[0].position;
                quad[3].position = quad[0].position;

                verts.SetUIVertex(quad[1], indices[1]);
                verts.SetUIVertex(quad[2], indices[2]);
                verts.SetUIVertex(quad[3], indices[3]);
            }
        }

        private void ModifyMeshForTiled(VertexHelper verts)
        {
            // Tiled meshes can carry any number of vertices. Only the final 16 are treated as
            // corner cells; for example, 40 vertices gives start 24.
            if (verts.currentVertCount < 16) return;

            var start = verts.currentVertCount - 16;

            for (var i = 0; i < 4; ++i)
            {
                if (!enables[i])
                {
                    continue;
                }

                var indices = tiledCornerIndices[i];

                verts.PopulateUIVertex(ref quad[0], start + indices[0]);
                verts.PopulateUIVertex(ref quad[1], start + indices[1]);
                verts.PopulateUIVertex(ref quad[2], start + indices[2]);
                verts.PopulateUIVertex(ref quad[3], start + indices[3]);

                AddCorner(quad[0],
                    quad[0].position, quad[2].position,
                    quad[0].uv0, quad[2].uv0,
                    directions[i], Radius, Division,
                    verts);

                quad[1].position = quad[0].position;
                quad[2].position = quad[0].position;
                quad[3].position = quad[0].position;

                verts.SetUIVertex(quad[1], start + indices[1]);
                verts.SetUIVertex(quad[2], start + indices[2]);
                verts.SetUIVertex(quad[3], start + indices[3]);
            }
        }

        private void ResetEnables()
        {
            this.enables[0] = leftBottom;
            this.enables[1] = leftTop;
            this.enables[2] = rightTop;
            this.enables[3] = rightBottom;
        }

        private static void AddCorner(UIVertex baseVertex,
            Vector2 centerPosition, Vector2 cornerPosition,
            Vector2 centerUV, Vector2 cornerUV,
            Vector2 normal, float radius, int divison,
            VertexHelper helper)
        {
            var direction = normal * radius;
            // The arc's center sits one radius inside the corner along both axes. For example,
            // corner (50, 50), normal (+1, +1) and radius 4 give (46, 46).
            var cutPosition = cornerPosition - direction;

            var s = helper.currentVertCount;

            var setter = new VertexSetter(
                centerPosition, cornerPosition, centerUV, cornerUV,
                baseVertex, helper);

            setter.Add(centerPosition.x, centerPosition.y);
            // The fan walks from the center out to the corner's x, then around the arc, then back
            // in at the corner's y. This gives division + 4 vertices and division + 2 triangles.
            setter.Add(cornerPosition.x, centerPosition.y);

            var step = Mathf.PI * 0.5f / divison;
            for (var i = 0; i < divison; ++i)
            {
                // Angles run from 0 up to (division − 1)·step. The 90° end is added separately
                // just below. For radius 4 and division 2, the arc points are (50, 46) and about
                // (48.83, 48.83), followed by (46, 50).
                var rad = i * step;
                setter.Add(
                    cutPosition.x + direction.x * Mathf.Cos(rad),
                    cutPosition.y + direction.y * Mathf.Sin(rad));
            }

            setter.Add(cutPosition.x, cornerPosition.y);
            setter.Add(centerPosition.x, cornerPosition.y);

            // Left-top and right-bottom have x·y < 0, and their walk runs the opposite way around,
            // so the winding is swapped to keep every fan facing the same side. With division 0,
            // step is infinite but unused, and the fan is two triangles.
            if (normal.x * normal.y < 0)
            {
                for (int i = 0, n = divison + 2; i < n; ++i)
                {
                    helper.AddTriangle(s, s + i + 1, s + i + 2);
                }
            }
            else
            {
                for (int i = 0, n = divison + 2; i < n; ++i)
                {
                    helper.AddTriangle(s, s + i + 2, s + i + 1);
                }
            }
        }

        private struct VertexSetter
        {
            private float xo, uo, us;
            private float yo, vo, vs;
            private UIVertex baseVertex;
            private VertexHelper helper;

            public VertexSetter(
                Vector2 centerPosition, Vector2 cornerPosition,
                Vector2 centerUV, Vector2 cornerUV,
                UIVertex baseVertex, VertexHelper helper)
            {
                this.xo = centerPosition.x;
                this.yo = centerPosition.y;
                this.uo = centerUV.x;
                this.vo = centerUV.y;
                // UV change per unit of position along each axis. It is 0 when the span is zero,
                // to avoid dividing by zero. For example, x from 0 to 50 with u from 0.5 to 1
                // gives 0.01.
                this.us = cornerPosition.x == centerPosition.x ? 0 : (cornerUV.x - centerUV.x) / (cornerPosition.x - centerPosition.x);
                this.vs = cornerPosition.y == centerPosition.y ? 0 : (cornerUV.y - centerUV.y) / (cornerPosition.y - centerPosition.y);
                this.baseVertex = baseVertex;
                this.helper = helper;
            }

            public void Add(float x, float y)
            {
                // Depth and color come from the base vertex, and the UV is interpolated from the
                // center's UV.
                helper.AddVert(
                    new Vector3(x, y, baseVertex.position.z),
                    baseVertex.color,
                    new Vector2(uo + (x - xo) * us, vo + (y - yo) * vs));
            }
        }
    }
}
