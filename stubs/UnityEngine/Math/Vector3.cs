// UnityEngine スタンドイン: Vector3 (3D のベクトル、補間と回転の計算)
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		// 成分ごとの積
		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		// t は 0..1 に切り詰める
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// target へ最大 maxDistanceDelta だけ直線で近づく
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float dist = d.magnitude;
			if (dist <= maxDistanceDelta || dist < float.Epsilon)
				return target;
			return current + d / dist * maxDistanceDelta;
		}

		// 向きは球面で、長さは直線で補間する (t は 0..1)
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Clamp01(t);
			double ma = a.magnitude, mb = b.magnitude;
			if (ma < kEpsilon || mb < kEpsilon)
				return Lerp(a, b, t);
			double ax = a.x / ma, ay = a.y / ma, az = a.z / ma;
			double bx = b.x / mb, by = b.y / mb, bz = b.z / mb;
			double dot = Math.Clamp(ax * bx + ay * by + az * bz, -1.0, 1.0);
			double angle = Math.Acos(dot);
			if (angle < 1E-06)
				return Lerp(a, b, t);
			double px, py, pz;
			Perpendicular(ax, ay, az, bx, by, bz, dot, out px, out py, out pz);
			double th = angle * t;
			double c = Math.Cos(th), s = Math.Sin(th);
			double mag = ma + (mb - ma) * t;
			return new Vector3((float)((ax * c + px * s) * mag), (float)((ay * c + py * s) * mag), (float)((az * c + pz * s) * mag));
		}

		// 向きを最大 maxRadiansDelta ラジアン、長さを最大 maxMagnitudeDelta だけ target に寄せる。
		// どちらかが長さ 0 なら MoveTowards(current, target, maxMagnitudeDelta) と同じ
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			double ma = current.magnitude, mb = target.magnitude;
			if (ma < kEpsilon || mb < kEpsilon)
				return MoveTowards(current, target, maxMagnitudeDelta);
			double ax = current.x / ma, ay = current.y / ma, az = current.z / ma;
			double bx = target.x / mb, by = target.y / mb, bz = target.z / mb;
			double dot = Math.Clamp(ax * bx + ay * by + az * bz, -1.0, 1.0);
			double angle = Math.Acos(dot);

			double mag;
			if (Math.Abs(mb - ma) <= maxMagnitudeDelta)
				mag = mb;
			else
				mag = ma + Math.Sign(mb - ma) * maxMagnitudeDelta;
			if (mag < 0.0)
				mag = 0.0;

			// 負の maxRadiansDelta は遠ざかる (真逆の向きで止まる)
			double step = Math.Clamp((double)maxRadiansDelta, angle - Math.PI, angle);
			double dx, dy, dz;
			if (angle < 1E-06)
			{
				dx = bx; dy = by; dz = bz;
				if (step < 0.0)
				{
					double qx, qy, qz;
					Perpendicular(ax, ay, az, bx, by, bz, 1.0, out qx, out qy, out qz);
					double c0 = Math.Cos(step), s0 = Math.Sin(-step);
					dx = ax * c0 + qx * s0; dy = ay * c0 + qy * s0; dz = az * c0 + qz * s0;
				}
			}
			else
			{
				double px, py, pz;
				Perpendicular(ax, ay, az, bx, by, bz, dot, out px, out py, out pz);
				double c = Math.Cos(step), s = Math.Sin(step);
				dx = ax * c + px * s; dy = ay * c + py * s; dz = az * c + pz * s;
			}
			return new Vector3((float)(dx * mag), (float)(dy * mag), (float)(dz * mag));
		}

		// 単位ベクトル a に垂直で、a と b の張る平面上の b 側を向く単位ベクトル。
		// a と b が平行なら a に垂直な任意の向き
		static void Perpendicular(double ax, double ay, double az, double bx, double by, double bz, double dot, out double px, out double py, out double pz)
		{
			px = bx - ax * dot; py = by - ay * dot; pz = bz - az * dot;
			double len = Math.Sqrt(px * px + py * py + pz * pz);
			if (len < 1E-06)
			{
				// a × up、a が上下を向くなら a × right
				px = -az; py = 0.0; pz = ax;
				len = Math.Sqrt(px * px + pz * pz);
				if (len < 1E-06)
				{
					px = 0.0; py = az; pz = -ay;
					len = Math.Sqrt(py * py + pz * pz);
				}
			}
			px /= len; py /= len; pz /= len;
		}

		static float Clamp01(float t)
		{
			return t < 0f ? 0f : (t > 1f ? 1f : t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Unity と同じく、差の二乗長さが 1e-10 未満なら等しい
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return dx * dx + dy * dy + dz * dz < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
		public override bool Equals(object other) { return other is Vector3 && Equals((Vector3)other); }
		/// <summary>
		/// Unlike Unity, which mixes the fields with XOR and shifts, this hash multiplies by 31.
		/// Equal vectors still hash alike.
		/// </summary>
		public override int GetHashCode() { unchecked { return (x.GetHashCode() * 31 + y.GetHashCode()) * 31 + z.GetHashCode(); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
