// Stand-in for Unity's Matrix4x4 (UnityEngine): 4x4 transform matrices (mRowCol, stored column by column).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public struct Matrix4x4 {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        public float this[int i] {
            get { return Cell(ref this, i); }
            set { Cell(ref this, i) = value; }
        }
        public float this[int row, int col] { get { return this[row + col * 4]; } set { this[row + col * 4] = value; } }
        static ref float Cell(ref Matrix4x4 m, int i) {
            if ((uint)i > 15) throw new IndexOutOfRangeException();
            return ref Unsafe.Add(ref m.m00, i);
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            return new Matrix4x4 {
                m00 = (1 - 2 * (y * y + z * z)) * s.x, m01 = 2 * (x * y - w * z) * s.y, m02 = 2 * (x * z + w * y) * s.z, m03 = pos.x,
                m10 = 2 * (x * y + w * z) * s.x, m11 = (1 - 2 * (x * x + z * z)) * s.y, m12 = 2 * (y * z - w * x) * s.z, m13 = pos.y,
                m20 = 2 * (x * z - w * y) * s.x, m21 = 2 * (y * z + w * x) * s.y, m22 = (1 - 2 * (x * x + y * y)) * s.z, m23 = pos.z,
                m33 = 1
            };
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);
        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }
    }
}
