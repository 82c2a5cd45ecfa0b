// UnityEngine スタンドイン: Quaternion (回転。オイラー角は度、Z→X→Y の順に回す)
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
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

		// 度で 0..360。Z→X→Y の順 (R = Ry·Rx·Rz) の角度に分解する
		public Vector3 eulerAngles {
			get {
				double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (n < 1E-12)
					return Vector3.zero;
				double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				double m12 = 2.0 * (qy * qz - qw * qx);
				double ex, ey, ez;
				if (m12 < -0.999999 || m12 > 0.999999)
				{
					// ジンバルロック: Z を 0 とし、残りを Y に寄せる
					double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
					double m20 = 2.0 * (qx * qz - qw * qy);
					ex = m12 < 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				else
				{
					double m02 = 2.0 * (qx * qz + qw * qy);
					double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
					double m10 = 2.0 * (qx * qy + qw * qz);
					double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
					ex = Math.Asin(-m12);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
			}
		}

		static float WrapDegrees(double rad)
		{
			float d = (float)(rad * (180.0 / Math.PI));
			d %= 360f;
			if (d < 0f)
				d += 360f;
			if (d >= 360f)
				d -= 360f;
			if (d == 0f)
				d = 0f; // -0 を 0 に
			return d;
		}

		// z 度 Z 軸、x 度 X 軸、y 度 Y 軸の順に回す回転
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 360.0), hy = y * (Math.PI / 360.0), hz = z * (Math.PI / 360.0);
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// axis の周りに angle 度回す回転 (axis は正規化して使う)
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double len = axis.magnitude;
			if (len < 1E-06)
				return identity;
			double h = angle * (Math.PI / 360.0);
			double s = Math.Sin(h) / len;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		// Z 軸を forward に、Y 軸をできるだけ上に向ける回転
		public static Quaternion LookRotation(Vector3 forward)
		{
			double fl = forward.magnitude;
			// A zero forward gives identity silently here; Unity also returns identity but logs
			// "Look rotation viewing vector is zero".
			if (fl < 1E-06)
				return identity;
			double fx = forward.x / fl, fy = forward.y / fl, fz = forward.z / fl;
			// right = up × forward
			double rx = fz, ry = 0.0, rz = -fx;
			double rl = Math.Sqrt(rx * rx + rz * rz);
			if (rl < 1E-06)
			{
				// 真上・真下を見るときは X 軸をそのまま使う
				rx = 1.0; rz = 0.0;
			}
			else
			{
				rx /= rl; rz /= rl;
			}
			// up' = forward × right
			double ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
			return FromAxes(rx, ry, rz, ux, uy, uz, fx, fy, fz);
		}

		// 列が right, up, forward の回転行列から
		static Quaternion FromAxes(double m00, double m10, double m20, double m01, double m11, double m21, double m02, double m12, double m22)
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
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		// 逆回転 (長さ 1 でなくても正しい逆元)
		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1E-20f)
				return q;
			float inv = 1f / n;
			return new Quaternion(-q.x * inv, -q.y * inv, -q.z * inv, q.w * inv);
		}

		// rhs を回してから lhs を回す
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		// 点 p を回転 q で回す: p + 2w(q×p) + 2 q×(q×p)
		public static Vector3 operator *(Quaternion q, Vector3 p)
		{
			float tx = 2f * (q.y * p.z - q.z * p.y);
			float ty = 2f * (q.z * p.x - q.x * p.z);
			float tz = 2f * (q.x * p.y - q.y * p.x);
			return new Vector3(
				p.x + q.w * tx + (q.y * tz - q.z * ty),
				p.y + q.w * ty + (q.z * tx - q.x * tz),
				p.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		// Unity と同じく、内積がほぼ 1 なら等しい
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { unchecked { return ((x.GetHashCode() * 31 + y.GetHashCode()) * 31 + z.GetHashCode()) * 31 + w.GetHashCode(); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
