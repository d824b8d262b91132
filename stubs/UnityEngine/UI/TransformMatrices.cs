// Stand-in for the Unity engine (UnityEngine): the matrices of a transform's space, which the scripts use to map
// rects and points between spaces and a camera hands to a shader. Built from the transform's own mapping.
using System;

namespace UnityEngine
{
    public partial struct Matrix4x4
    {
        // The matrix that maps p to c0 * p.x + c1 * p.y + c2 * p.z + t.
        internal static Matrix4x4 Affine(Vector3 c0, Vector3 c1, Vector3 c2, Vector3 t)
        {
            return new Matrix4x4(new float[]
            {
                c0.x, c1.x, c2.x, t.x,
                c0.y, c1.y, c2.y, t.y,
                c0.z, c1.z, c2.z, t.z,
                0f, 0f, 0f, 1f,
            });
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return new Vector3(
                this[0, 0] * point.x + this[0, 1] * point.y + this[0, 2] * point.z + this[0, 3],
                this[1, 0] * point.x + this[1, 1] * point.y + this[1, 2] * point.z + this[1, 3],
                this[2, 0] * point.x + this[2, 1] * point.y + this[2, 2] * point.z + this[2, 3]);
        }
    }

    public partial class Transform
    {
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 origin = TransformPoint(Vector3.zero);
                return Matrix4x4.Affine(TransformPoint(new Vector3(1f, 0f, 0f)) - origin, TransformPoint(new Vector3(0f, 1f, 0f)) - origin,
                    TransformPoint(new Vector3(0f, 0f, 1f)) - origin, origin);
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                return Matrix4x4.Affine(InverseTransformVector(new Vector3(1f, 0f, 0f)), InverseTransformVector(new Vector3(0f, 1f, 0f)),
                    InverseTransformVector(new Vector3(0f, 0f, 1f)), InverseTransformPoint(Vector3.zero));
            }
        }
    }
}
