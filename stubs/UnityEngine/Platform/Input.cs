// UnityEngine スタンドイン: Input。ホストがフレームの前に決める: 指は 1 本 (SetTouch を毎フレーム呼ぶ)、マウスは指と同じに動く、傾きは acceleration
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static bool s_HasTouch;
		static Touch s_Touch;

		// 傾き (重力の向き、g 単位)。ホストが決める
		public static Vector3 acceleration { get; set; } = Vector3.zero;

		public static int touchCount {
			get { return s_HasTouch ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !s_HasTouch) throw new System.ArgumentException("Index out of bounds.");
			return s_Touch;
		}

		// Android と同じく、指 0 がマウスの左ボタンを兼ねる
		public static Vector3 mousePosition { get; private set; } = Vector3.zero;

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_HasTouch && s_Touch.phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_HasTouch && s_Touch.phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_HasTouch && s_Touch.phase == TouchPhase.Ended;
		}

		// ホストがフレームごとに (Frame の前に) 1 回呼ぶ。position は画面の座標、null は指が離れている。
		// 前のフレームと比べて phase と deltaPosition を決める:
		// 無し→有り = Began、有り→有り = 動けば Moved (delta は差)、同じなら Stationary、有り→null = そのフレームだけ Ended (前の位置)、その次から指無し
		public static void SetTouch(Vector2? position)
		{
			bool down = s_HasTouch && s_Touch.phase != TouchPhase.Ended;
			if (position.HasValue) {
				Vector2 p = position.Value;
				if (!down) s_Touch = new Touch { position = p, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
				else s_Touch = new Touch { position = p, deltaPosition = p - s_Touch.position, phase = p != s_Touch.position ? TouchPhase.Moved : TouchPhase.Stationary };
				s_HasTouch = true;
				mousePosition = p;
			} else if (down) {
				s_Touch = new Touch { position = s_Touch.position, deltaPosition = Vector2.zero, phase = TouchPhase.Ended };
			} else {
				s_HasTouch = false;
			}
		}

		// 指を離し、傾きを 0 に戻す (テストの始めに)
		internal static void Reset()
		{
			s_HasTouch = false;
			s_Touch = new Touch();
			mousePosition = Vector3.zero;
			// This write needs the setter this stub adds; in Unity, Input.acceleration is
			// read-only.
			acceleration = Vector3.zero;
		}
	}
}
