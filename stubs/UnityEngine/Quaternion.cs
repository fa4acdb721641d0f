// Stand-in for the Unity engine, written for this project: Quaternion (math).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get { return ToEulerDegrees(this); }
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
				return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 180.0) * 0.5;
			double hy = y * (Math.PI / 180.0) * 0.5;
			double hz = z * (Math.PI / 180.0) * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx, then * qz
			double ax = cy * sx;
			double ay = sy * cx;
			double az = -sy * sx;
			double aw = cy * cx;
			double rx = ax * cz + ay * sz;
			double ry = ay * cz - ax * sz;
			double rz = aw * sz + az * cz;
			double rw = aw * cz - az * sz;
			return new Quaternion((float)rx, (float)ry, (float)rz, (float)rw);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		static Vector3 ToEulerDegrees(Quaternion q)
		{
			double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < 1e-30)
				return Vector3.zero;
			qx /= n; qy /= n; qz /= n; qw /= n;

			double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
			double m01 = 2.0 * (qx * qy - qw * qz);
			double m02 = 2.0 * (qx * qz + qw * qy);
			double m12 = 2.0 * (qy * qz - qw * qx);
			double m20 = 2.0 * (qx * qz - qw * qy);
			double m21 = 2.0 * (qy * qz + qw * qx);
			double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

			// R = Ry * Rx * Rz: m12 = -sin(x), m02 = sin(y)cos(x), m22 = cos(y)cos(x)
			double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
			double ex = Math.Atan2(-m12, cosX);
			double ey, ez;
			if (cosX < 1e-5)
			{
				// Gimbal: only the combination of y and z is known; put it all in y.
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			else
			{
				ey = Math.Atan2(m02, m22);
				double sy = Math.Sin(ey), cy = Math.Cos(ey);
				// Ry^-1 * R = Rx * Rz, whose first row is (cos z, -sin z, 0)
				ez = Math.Atan2(sy * m21 - cy * m01, cy * m00 - sy * m20);
			}
			return new Vector3(PositiveDegrees(ex), PositiveDegrees(ey), PositiveDegrees(ez));
		}

		static float PositiveDegrees(double radians)
		{
			double d = radians * (180.0 / Math.PI);
			d %= 360.0;
			if (d < 0.0)
				d += 360.0;
			float f = (float)d;
			if (f >= 360f)
				f = 0f;
			return f;
		}

		internal static Quaternion FromRotationMatrix(
			double m00, double m01, double m02,
			double m10, double m11, double m12,
			double m20, double m21, double m22)
		{
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < 1e-30)
				return identity;
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double ax = axis.x, ay = axis.y, az = axis.z;
			double len = Math.Sqrt(ax * ax + ay * ay + az * az);
			if (len < 1e-12)
				return identity;
			double half = angle * (Math.PI / 180.0) * 0.5;
			double s = Math.Sin(half) / len;
			return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(half));
		}

		/// <summary>
		/// A zero forward gives identity with no message here; Unity also logs that the viewing
		/// vector is zero.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x, fy = forward.y, fz = forward.z;
			double flen = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			if (flen < 1e-12)
				return identity;
			fx /= flen; fy /= flen; fz /= flen;
			double ux = upwards.x, uy = upwards.y, uz = upwards.z;
			// right = up x forward
			double rx = uy * fz - uz * fy;
			double ry = uz * fx - ux * fz;
			double rz = ux * fy - uy * fx;
			double rlen = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			double ulen = Math.Sqrt(ux * ux + uy * uy + uz * uz);
			if (rlen <= 1e-6 * ulen || ulen < 1e-12)
				return FromToRotation(Vector3.forward, forward);
			rx /= rlen; ry /= rlen; rz /= rlen;
			// up = forward x right
			double vx = fy * rz - fz * ry;
			double vy = fz * rx - fx * rz;
			double vz = fx * ry - fy * rx;
			return FromRotationMatrix(
				rx, vx, fx,
				ry, vy, fy,
				rz, vz, fz);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
			double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
			double alen = Math.Sqrt(ax * ax + ay * ay + az * az);
			double blen = Math.Sqrt(bx * bx + by * by + bz * bz);
			if (alen < 1e-12 || blen < 1e-12)
				return identity;
			ax /= alen; ay /= alen; az /= alen;
			bx /= blen; by /= blen; bz /= blen;
			double d = ax * bx + ay * by + az * bz;
			if (d < -1.0 + 1e-7)
			{
				// Opposite: turn half way round any axis perpendicular to from.
				double px = 0.0, py = -az, pz = ay;
				double plen = Math.Sqrt(py * py + pz * pz);
				if (plen < 1e-6)
				{
					px = az; py = 0.0; pz = -ax;
					plen = Math.Sqrt(px * px + pz * pz);
				}
				return new Quaternion((float)(px / plen), (float)(py / plen), (float)(pz / plen), 0f);
			}
			double cx = ay * bz - az * by;
			double cy = az * bx - ax * bz;
			double cz = ax * by - ay * bx;
			double s = Math.Sqrt((1.0 + d) * 2.0);
			double qx = cx / s, qy = cy / s, qz = cz / s, qw = s * 0.5;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n < Mathf.Epsilon)
				return identity;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 result;
			result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return result;
		}
	}
}
