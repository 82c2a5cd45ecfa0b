// UnityEngine スタンドイン: フレームループ、メッセージの順序、破棄、シーンの読み込み。
// ホスト (example/ とテスト) がシーン表・プレハブ表を登録し、フレームを進める入口。
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static string s_PendingScene;
		static bool s_Building;

		// シーン名 → ルートのオブジェクトを作る処理 (example のシーン表)
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// Resources のパス (末尾 * で前方一致) → プレハブを作る処理 (example のプレハブ表)
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		// Application.OpenURL で開かれた URL
		public static readonly List<string> OpenedUrls = new List<string>();

		// スクリプトの例外 (Unity はログに出して続ける)
		public static readonly List<Exception> Errors = new List<Exception>();

		public static string LoadedScene { get; private set; }

		// 保存先: 環境変数 UNITY_DATA_PATH、無ければカレントの savedata/
		public static string DataPath {
			get {
				string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				p = System.IO.Path.GetFullPath(string.IsNullOrEmpty(p) ? "savedata" : p);
				System.IO.Directory.CreateDirectory(p);
				return p;
			}
		}

		// Resources.Load が読む src/Assets/Resources。ホストが決めなければカレントから上へ探す
		static string s_ResourcesPath;
		public static string ResourcesPath {
			get {
				for (string d = Environment.CurrentDirectory; s_ResourcesPath == null && d != null; d = System.IO.Path.GetDirectoryName(d))
					if (System.IO.Directory.Exists(System.IO.Path.Combine(d, "src/Assets/Resources"))) s_ResourcesPath = System.IO.Path.Combine(d, "src/Assets/Resources");
				return s_ResourcesPath;
			}
			set { s_ResourcesPath = value; }
		}

		public static void LogException(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static GameObject[] AllObjects()
		{
			return s_Objects.Where(o => !o.m_Destroyed).ToArray();
		}

		// シーン表・プレハブ表用: 中身の無いプレースホルダーのオブジェクトに、プロジェクトのコンポーネントを載せて作る
		public static GameObject Create(string name, Transform parent, params Type[] components)
		{
			GameObject go = Placeholders.Create(name, parent);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		internal static Func<GameObject> FindPrefab(string path)
		{
			Func<GameObject> f;
			if (Prefabs.TryGetValue(path, out f)) return f;
			foreach (var kv in Prefabs)
				if (kv.Key.EndsWith("*") && path.StartsWith(kv.Key.Substring(0, kv.Key.Length - 1))) return kv.Value;
			return null;
		}

		// プレハブの元はシーンに置かず、Awake も送らない (Instantiate した複製が動く)
		internal static GameObject BuildPrefab(string path, Func<GameObject> builder)
		{
			bool was = s_Building;
			s_Building = true;
			GameObject go;
			try {
				go = builder != null ? builder() : Placeholders.Create(path.Substring(path.LastIndexOf('/') + 1), null);
				Placeholders.FillAll(go);
			} finally {
				s_Building = was;
			}
			go.m_DontDestroy = true;
			MarkAsset(go);
			return go;
		}

		static void MarkAsset(GameObject go)
		{
			s_Objects.Remove(go);
			go.m_IsAsset = true;
			foreach (Transform c in go.transform.m_Children) MarkAsset(c.gameObject);
		}

		// 新しいシーンの読み込みはフレームの終わりに行う (Unity と同じ)
		internal static void RequestLoad(string name)
		{
			s_PendingScene = name;
		}

		// すぐに読み込む: DontDestroyOnLoad でないルートを破棄し、シーン表の処理で組み立ててから Awake/OnEnable を送る
		public static void LoadScene(string name)
		{
			Action build;
			if (!Scenes.TryGetValue(name, out build)) throw new ArgumentException("シーン表に無いシーン: " + name);
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
			LoadedScene = name;
			Time.s_LevelLoadTime = Time.time;
			Build(build);
		}

		// 組み立ての間は Awake を止め、終わってから階層の順に送る
		public static void Build(Action build)
		{
			bool was = s_Building;
			s_Building = true;
			try {
				build();
				foreach (GameObject go in AllObjects()) if (go.transform.parent == null) Placeholders.FillAll(go);
			} finally {
				s_Building = was;
			}
			if (was) return;
			foreach (GameObject go in AllObjects()) if (go.activeInHierarchy) AwakenObject(go);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>
		/// Each frame is one fixed step. Physics overlap checks run exactly once, before Update,
		/// and no FixedUpdate message is ever sent. Unity instead runs FixedUpdate and its physics
		/// step zero or more times per frame on a fixed timestep.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Time.unscaledTime += Time.FrameSeconds;
			Time.realtimeSinceStartup += Time.FrameSeconds;

			RunStarts();
			Physics.Step();
			// Update goes out in the order the objects were registered, and within one object in
			// the order its components were added. Unity promises no order between scripts unless
			// a script execution order is set.
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Messages.Send(mb, "Update");
			Animation.Step();
			foreach (MonoBehaviour mb in Behaviours()) {
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
					if (!mb.m_Destroyed && co.Ready(false)) co.Step();
				if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) mb.RunInvokes();
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Messages.Send(mb, "LateUpdate");
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
					if (!mb.m_Destroyed && co.Ready(true)) co.Step();

			foreach (var kv in s_Destroys.ToArray())
				if (kv.Value <= Time.time + 1e-5f) {
					s_Destroys.Remove(kv);
					DestroyNow(kv.Key);
				}
			if (s_PendingScene != null) {
				string next = s_PendingScene;
				s_PendingScene = null;
				LoadScene(next);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled || mb.m_Destroyed) continue;
				mb.m_Started = true;
				object r = Messages.Send(mb, "Start");
				if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects())
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb && !c.m_Destroyed) list.Add(mb);
			return list;
		}

		internal static void ComponentAdded(Component c)
		{
			if (s_Building || c.gameObject.m_IsAsset || !c.gameObject.activeInHierarchy) return;
			if (c is MonoBehaviour mb) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Placeholders.FillFields(mb);
				Messages.Send(mb, "Awake");
			}
			if (mb.enabled && !mb.m_OnEnableSent && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) {
				mb.m_OnEnableSent = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		internal static void AwakenObject(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed && go.activeInHierarchy) Awaken(mb);
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.activeInHierarchy) AwakenObject(t.gameObject);
		}

		static void DisableObject(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) Disable(mb, true);
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf) DisableObject(t.gameObject);
		}

		static void Disable(MonoBehaviour mb, bool stopCoroutines)
		{
			if (stopCoroutines) mb.StopAllCoroutines();
			if (!mb.m_OnEnableSent) return;
			mb.m_OnEnableSent = false;
			Messages.Send(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (s_Building || go.m_IsAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) AwakenObject(go);
			else DisableObject(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || s_Building || !b.gameObject.activeInHierarchy || b.gameObject.m_IsAsset) return;
			if (b.enabled) Awaken(mb);
			else Disable(mb, false);
		}

		internal static void ScheduleDestroy(Object obj, float due)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) {
				if (go.activeInHierarchy) DisableObject(go);
				foreach (Transform t in go.transform.m_Children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) Disable(mb, true);
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			} else {
				obj.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb) {
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		// OnApplicationFocus / OnApplicationQuit をすべての MonoBehaviour に送る
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.gameObject.activeInHierarchy) Messages.Send(mb, message, args);
		}

		// テスト用: すべてのオブジェクトを捨て、時間と入力を最初に戻す
		public static void Reset()
		{
			// シーンの中身を先に、残り続けるシステムのオブジェクトを後に壊す (シーンの OnDisable がシステムを使える)
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Destroys.Clear();
			s_PendingScene = null;
			Animation.s_Running.Clear();
			LoadedScene = null;
			OpenedUrls.Clear();
			Errors.Clear();
			Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.s_LevelLoadTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Resources.ClearCache();
			Input.Reset();
			AudioSource.Played.Clear();
			Random.Reset();
		}
	}
}
