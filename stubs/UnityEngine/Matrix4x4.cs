// Stand-in for the Unity engine, written for this project: Matrix4x4 (math).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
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
	}
}
