// Stand-in for the Unity engine, written for this project: Matrix4x4 (math).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00;
		public float m10;
		public float m20;
		public float m30;
		public float m01;
		public float m11;
		public float m21;
		public float m31;
		public float m02;
		public float m12;
		public float m22;
		public float m32;
		public float m03;
		public float m13;
		public float m23;
		public float m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
			m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
			m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
			m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
				case 0: return m00;
				case 1: return m10;
				case 2: return m20;
				case 3: return m30;
				case 4: return m01;
				case 5: return m11;
				case 6: return m21;
				case 7: return m31;
				case 8: return m02;
				case 9: return m12;
				case 10: return m22;
				case 11: return m32;
				case 12: return m03;
				case 13: return m13;
				case 14: return m23;
				case 15: return m33;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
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

		public static Matrix4x4 zero
		{
			get { return new Matrix4x4(); }
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		public bool isIdentity
		{
			get { return this == identity; }
		}

		public Vector4 GetColumn(int index)
		{
			switch (index)
			{
			case 0: return new Vector4(m00, m10, m20, m30);
			case 1: return new Vector4(m01, m11, m21, m31);
			case 2: return new Vector4(m02, m12, m22, m32);
			case 3: return new Vector4(m03, m13, m23, m33);
			default: throw new IndexOutOfRangeException("Invalid column index!");
			}
		}

		public Vector4 GetRow(int index)
		{
			switch (index)
			{
			case 0: return new Vector4(m00, m01, m02, m03);
			case 1: return new Vector4(m10, m11, m12, m13);
			case 2: return new Vector4(m20, m21, m22, m23);
			case 3: return new Vector4(m30, m31, m32, m33);
			default: throw new IndexOutOfRangeException("Invalid row index!");
			}
		}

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

		public Vector3 GetPosition()
		{
			return new Vector3(m03, m13, m23);
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			Vector3 result;
			result.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			result.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			result.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			w = 1f / w;
			result.x *= w;
			result.y *= w;
			result.z *= w;
			return result;
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			Vector3 result;
			result.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			result.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			result.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			return result;
		}

		public Vector3 MultiplyVector(Vector3 vector)
		{
			Vector3 result;
			result.x = m00 * vector.x + m01 * vector.y + m02 * vector.z;
			result.y = m10 * vector.x + m11 * vector.y + m12 * vector.z;
			result.z = m20 * vector.x + m21 * vector.y + m22 * vector.z;
			return result;
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r;
			r.m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30;
			r.m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31;
			r.m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32;
			r.m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33;

			r.m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30;
			r.m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31;
			r.m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32;
			r.m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33;

			r.m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30;
			r.m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31;
			r.m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32;
			r.m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33;

			r.m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30;
			r.m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31;
			r.m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32;
			r.m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33;
			return r;
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
		{
			Vector4 r;
			r.x = lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w;
			r.y = lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w;
			r.z = lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w;
			r.w = lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w;
			return r;
		}

		public static Matrix4x4 Scale(Vector3 vector)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = vector.x;
			m.m11 = vector.y;
			m.m22 = vector.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Translate(Vector3 vector)
		{
			Matrix4x4 m = identity;
			m.m03 = vector.x;
			m.m13 = vector.y;
			m.m23 = vector.z;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion q)
		{
			return TRS(Vector3.zero, q, Vector3.one);
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2f;
			float y2 = q.y * 2f;
			float z2 = q.z * 2f;
			float xx = q.x * x2;
			float yy = q.y * y2;
			float zz = q.z * z2;
			float xy = q.x * y2;
			float xz = q.x * z2;
			float yz = q.y * z2;
			float wx = q.w * x2;
			float wy = q.w * y2;
			float wz = q.w * z2;

			Matrix4x4 m;
			m.m00 = (1f - (yy + zz)) * s.x;
			m.m10 = (xy + wz) * s.x;
			m.m20 = (xz - wy) * s.x;
			m.m30 = 0f;

			m.m01 = (xy - wz) * s.y;
			m.m11 = (1f - (xx + zz)) * s.y;
			m.m21 = (yz + wx) * s.y;
			m.m31 = 0f;

			m.m02 = (xz + wy) * s.z;
			m.m12 = (yz - wx) * s.z;
			m.m22 = (1f - (xx + yy)) * s.z;
			m.m32 = 0f;

			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			this = TRS(pos, q, s);
		}

		public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
		{
			return TRS(from, Quaternion.LookRotation(to - from, up), Vector3.one);
		}

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			double f = 1.0 / Math.Tan(fov * (Math.PI / 180.0) * 0.5);
			double depth = zNear - zFar;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (float)(f / aspect);
			m.m11 = (float)f;
			m.m22 = (float)((zFar + zNear) / depth);
			m.m23 = (float)(2.0 * zFar * zNear / depth);
			m.m32 = -1f;
			return m;
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}

		public Matrix4x4 transpose
		{
			get { return Transpose(this); }
		}

		public static Matrix4x4 Transpose(Matrix4x4 m)
		{
			Matrix4x4 r;
			r.m00 = m.m00; r.m01 = m.m10; r.m02 = m.m20; r.m03 = m.m30;
			r.m10 = m.m01; r.m11 = m.m11; r.m12 = m.m21; r.m13 = m.m31;
			r.m20 = m.m02; r.m21 = m.m12; r.m22 = m.m22; r.m23 = m.m32;
			r.m30 = m.m03; r.m31 = m.m13; r.m32 = m.m23; r.m33 = m.m33;
			return r;
		}

		public float determinant
		{
			get { return Determinant(this); }
		}

		public static float Determinant(Matrix4x4 m)
		{
			Cofactors(m, out double det);
			return (float)det;
		}

		public Matrix4x4 inverse
		{
			get { return Inverse(this); }
		}

		public static Matrix4x4 Inverse(Matrix4x4 m)
		{
			double[] c = Cofactors(m, out double det);
			if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
				return zero;
			double inv = 1.0 / det;
			// inverse[row, col] = cofactor[col, row] / det; c holds cofactors indexed row + col * 4
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
					r[row, col] = (float)(c[col + row * 4] * inv);
			}
			return r;
		}

		static double[] Cofactors(Matrix4x4 m, out double det)
		{
			double a00 = m.m00, a01 = m.m01, a02 = m.m02, a03 = m.m03;
			double a10 = m.m10, a11 = m.m11, a12 = m.m12, a13 = m.m13;
			double a20 = m.m20, a21 = m.m21, a22 = m.m22, a23 = m.m23;
			double a30 = m.m30, a31 = m.m31, a32 = m.m32, a33 = m.m33;

			// 2x2 minors of the bottom two rows
			double s0 = a20 * a31 - a21 * a30;
			double s1 = a20 * a32 - a22 * a30;
			double s2 = a20 * a33 - a23 * a30;
			double s3 = a21 * a32 - a22 * a31;
			double s4 = a21 * a33 - a23 * a31;
			double s5 = a22 * a33 - a23 * a32;
			// 2x2 minors of the top two rows
			double t0 = a00 * a11 - a01 * a10;
			double t1 = a00 * a12 - a02 * a10;
			double t2 = a00 * a13 - a03 * a10;
			double t3 = a01 * a12 - a02 * a11;
			double t4 = a01 * a13 - a03 * a11;
			double t5 = a02 * a13 - a03 * a12;

			double[] c = new double[16];
			// cofactor C[row, col] at index row + col * 4
			c[0 + 0 * 4] = a11 * s5 - a12 * s4 + a13 * s3;
			c[0 + 1 * 4] = -(a10 * s5 - a12 * s2 + a13 * s1);
			c[0 + 2 * 4] = a10 * s4 - a11 * s2 + a13 * s0;
			c[0 + 3 * 4] = -(a10 * s3 - a11 * s1 + a12 * s0);

			c[1 + 0 * 4] = -(a01 * s5 - a02 * s4 + a03 * s3);
			c[1 + 1 * 4] = a00 * s5 - a02 * s2 + a03 * s1;
			c[1 + 2 * 4] = -(a00 * s4 - a01 * s2 + a03 * s0);
			c[1 + 3 * 4] = a00 * s3 - a01 * s1 + a02 * s0;

			c[2 + 0 * 4] = a31 * t5 - a32 * t4 + a33 * t3;
			c[2 + 1 * 4] = -(a30 * t5 - a32 * t2 + a33 * t1);
			c[2 + 2 * 4] = a30 * t4 - a31 * t2 + a33 * t0;
			c[2 + 3 * 4] = -(a30 * t3 - a31 * t1 + a32 * t0);

			c[3 + 0 * 4] = -(a21 * t5 - a22 * t4 + a23 * t3);
			c[3 + 1 * 4] = a20 * t5 - a22 * t2 + a23 * t1;
			c[3 + 2 * 4] = -(a20 * t4 - a21 * t2 + a23 * t0);
			c[3 + 3 * 4] = a20 * t3 - a21 * t1 + a22 * t0;

			det = a00 * c[0] + a01 * c[4] + a02 * c[8] + a03 * c[12];
			return c;
		}

		public Quaternion rotation
		{
			get
			{
				double sx = Math.Sqrt((double)m00 * m00 + (double)m10 * m10 + (double)m20 * m20);
				double sy = Math.Sqrt((double)m01 * m01 + (double)m11 * m11 + (double)m21 * m21);
				double sz = Math.Sqrt((double)m02 * m02 + (double)m12 * m12 + (double)m22 * m22);
				if (sx == 0.0 || sy == 0.0 || sz == 0.0)
					return Quaternion.identity;
				if (Determinant(this) < 0f)
					sx = -sx;
				return Quaternion.FromRotationMatrix(
					m00 / sx, m01 / sy, m02 / sz,
					m10 / sx, m11 / sy, m12 / sz,
					m20 / sx, m21 / sy, m22 / sz);
			}
		}

		public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			return lhs.GetColumn(0) == rhs.GetColumn(0)
				&& lhs.GetColumn(1) == rhs.GetColumn(1)
				&& lhs.GetColumn(2) == rhs.GetColumn(2)
				&& lhs.GetColumn(3) == rhs.GetColumn(3);
		}

		public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Matrix4x4))
				return false;
			return Equals((Matrix4x4)other);
		}

		public bool Equals(Matrix4x4 other)
		{
			return GetColumn(0).Equals(other.GetColumn(0))
				&& GetColumn(1).Equals(other.GetColumn(1))
				&& GetColumn(2).Equals(other.GetColumn(2))
				&& GetColumn(3).Equals(other.GetColumn(3));
		}

		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return ToString("F5");
		}

		public string ToString(string format)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			return string.Format(ci, "{0}\t{1}\t{2}\t{3}\n{4}\t{5}\t{6}\t{7}\n{8}\t{9}\t{10}\t{11}\n{12}\t{13}\t{14}\t{15}\n",
				m00.ToString(format, ci), m01.ToString(format, ci), m02.ToString(format, ci), m03.ToString(format, ci),
				m10.ToString(format, ci), m11.ToString(format, ci), m12.ToString(format, ci), m13.ToString(format, ci),
				m20.ToString(format, ci), m21.ToString(format, ci), m22.ToString(format, ci), m23.ToString(format, ci),
				m30.ToString(format, ci), m31.ToString(format, ci), m32.ToString(format, ci), m33.ToString(format, ci));
		}
	}
}
