// Working replacement for Unity's Matrix4x4: 4x4 float matrix math (column vectors, [row, column] indexing).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 float matrix stored as sixteen named fields. The flat indexer is the single map from
    /// index (row + 4 * column) to field, and the [row, column] indexer, rows, columns, products,
    /// transpose and Inverse all go through it. TRS composes Translate * Rotate * Scale, so a point
    /// is scaled first, then rotated, then moved.
    /// </summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        public float this[int index]
        {
            get => index switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!")
            };
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero => default;
        public static Matrix4x4 identity => new Matrix4x4(new Vector4(1f, 0f, 0f, 0f), new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 0f, 1f));

        public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
        public Vector4 GetRow(int index) => new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);

        public void SetColumn(int index, Vector4 column)
        {
            this[0, index] = column.x;
            this[1, index] = column.y;
            this[2, index] = column.z;
            this[3, index] = column.w;
        }

        public void SetRow(int index, Vector4 row)
        {
            this[index, 0] = row.x;
            this[index, 1] = row.y;
            this[index, 2] = row.z;
            this[index, 3] = row.w;
        }

        public Vector3 GetPosition() => new Vector3(m03, m13, m23);
        public Quaternion rotation => Quaternion.LookRotation(GetColumn(2), GetColumn(1));
        public Vector3 lossyScale => new Vector3(((Vector3)GetColumn(0)).magnitude, ((Vector3)GetColumn(1)).magnitude, ((Vector3)GetColumn(2)).magnitude);

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 result = default;
                for (int row = 0; row < 4; row++)
                {
                    for (int column = 0; column < 4; column++)
                    {
                        result[column, row] = this[row, column];
                    }
                }
                return result;
            }
        }

        public Matrix4x4 inverse => Inverse(this);

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero.
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            float[,] a = new float[4, 8];
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    a[row, column] = m[row, column];
                }
                a[row, row + 4] = 1f;
            }
            for (int column = 0; column < 4; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                    {
                        pivot = row;
                    }
                }
                if (Math.Abs(a[pivot, column]) < 1E-12f)
                {
                    return zero;
                }
                for (int k = 0; k < 8; k++)
                {
                    (a[column, k], a[pivot, k]) = (a[pivot, k], a[column, k]);
                }
                float divisor = a[column, column];
                for (int k = 0; k < 8; k++)
                {
                    a[column, k] /= divisor;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row != column && a[row, column] != 0f)
                    {
                        float factor = a[row, column];
                        for (int k = 0; k < 8; k++)
                        {
                            a[row, k] -= factor * a[column, k];
                        }
                    }
                }
            }
            Matrix4x4 result = default;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    result[row, column] = a[row, column + 4];
                }
            }
            return result;
        }

        public static Matrix4x4 Translate(Vector3 vector)
        {
            Matrix4x4 result = identity;
            result.m03 = vector.x;
            result.m13 = vector.y;
            result.m23 = vector.z;
            return result;
        }

        public static Matrix4x4 Scale(Vector3 vector)
        {
            Matrix4x4 result = identity;
            result.m00 = vector.x;
            result.m11 = vector.y;
            result.m22 = vector.z;
            return result;
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            Vector3 axisX = q * Vector3.right;
            Vector3 axisY = q * Vector3.up;
            Vector3 axisZ = q * Vector3.forward;
            return new Matrix4x4(new Vector4(axisX.x, axisX.y, axisX.z, 0f), new Vector4(axisY.x, axisY.y, axisY.z, 0f), new Vector4(axisZ.x, axisZ.y, axisZ.z, 0f), new Vector4(0f, 0f, 0f, 1f));
        }

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => Translate(position) * Rotate(rotation) * Scale(scale);

        public void SetTRS(Vector3 position, Quaternion rotation, Vector3 scale) => this = TRS(position, rotation, scale);

        public static Matrix4x4 Perspective(float fieldOfView, float aspect, float zNear, float zFar)
        {
            float cotangent = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 result = zero;
            result.m00 = cotangent / aspect;
            result.m11 = cotangent;
            result.m22 = (zFar + zNear) / (zNear - zFar);
            result.m23 = 2f * zFar * zNear / (zNear - zFar);
            result.m32 = -1f;
            return result;
        }

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 result = identity;
            result.m00 = 2f / (right - left);
            result.m11 = 2f / (top - bottom);
            result.m22 = -2f / (zFar - zNear);
            result.m03 = -(right + left) / (right - left);
            result.m13 = -(top + bottom) / (top - bottom);
            result.m23 = -(zFar + zNear) / (zFar - zNear);
            return result;
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            Vector4 result = this * new Vector4(point.x, point.y, point.z, 1f);
            // A w of zero is treated as 1, so the point comes back undivided. Unity divides by w
            // without a guard and returns infinite or NaN components instead.
            float w = result.w == 0f ? 1f : result.w;
            return new Vector3(result.x / w, result.y / w, result.z / w);
        }

        public Vector3 MultiplyPoint3x4(Vector3 point) => new Vector3(
            m00 * point.x + m01 * point.y + m02 * point.z + m03,
            m10 * point.x + m11 * point.y + m12 * point.z + m13,
            m20 * point.x + m21 * point.y + m22 * point.z + m23);

        public Vector3 MultiplyVector(Vector3 vector) => new Vector3(
            m00 * vector.x + m01 * vector.y + m02 * vector.z,
            m10 * vector.x + m11 * vector.y + m12 * vector.z,
            m20 * vector.x + m21 * vector.y + m22 * vector.z);

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 result = default;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    result[row, column] = lhs[row, 0] * rhs[0, column] + lhs[row, 1] * rhs[1, column] + lhs[row, 2] * rhs[2, column] + lhs[row, 3] * rhs[3, column];
                }
            }
            return result;
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector) => new Vector4(
            lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w,
            lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w,
            lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w,
            lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w);

        /// <summary>
        /// Equality here is exact on all sixteen floats. Unity's == compares columns with Vector4
        /// ==, which allows a tiny tolerance, so matrices that differ only by rounding can be equal
        /// in Unity and unequal here.
        /// </summary>
        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) => lhs.Equals(rhs);
        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !lhs.Equals(rhs);

        public override bool Equals(object other) => other is Matrix4x4 matrix && Equals(matrix);

        public bool Equals(Matrix4x4 other)
        {
            for (int index = 0; index < 16; index++)
            {
                if (this[index] != other[index])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
            m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
    }
}
