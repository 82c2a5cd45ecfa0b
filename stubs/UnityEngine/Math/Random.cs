// UnityEngine スタンドイン: Random (固定の種から始まる乱数。毎回同じ並びになる)
using System;

namespace UnityEngine
{
	public static class Random
	{
		const int Seed = 5;
		const int FloatSteps = 1 << 24;

		static System.Random s_Random = new System.Random(Seed);

		// EngineHost.Reset から: 種を最初に戻す
		internal static void Reset()
		{
			s_Random = new System.Random(Seed);
		}

		// min 以上 max 以下 (両端を含む)。min > max でもその間の値
		public static float Range(float min, float max)
		{
			float t = s_Random.Next(0, FloatSteps + 1) / (float)FloatSteps;
			return min + (max - min) * t;
		}

		// min 以上 max 未満。min == max なら min、min > max なら max より大きく min 以下
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + s_Random.NextInt64((long)max - min));
			if (min > max)
				return (int)(min - s_Random.NextInt64((long)min - max));
			return min;
		}

		// 半径 1 の円の内側から一様に選んだ点
		public static Vector2 insideUnitCircle {
			get {
				double angle = s_Random.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}
}
