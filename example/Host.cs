// ホストの役: 手順 (frames, call, text, slider, drag, touch, move, release, tilt, dump) と画面のダンプ
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Runs the game from a sequence of text steps and prints the visible state; the touch position
/// persists across steps and is fed to Input before every frame.
/// </summary>
public static class Host
{
	/// <summary>
	/// Where the pointer is held down; null means no touch. It only reaches the game when Frame
	/// runs.
	/// </summary>
	static Vector2? s_Touch;

	// ゲームサーバーのスタンドイン。無ければ設定ファイルのポートで、このプロセスの中に立てる
	public static GameServer.Server Server;

	// 起動: 表を登録し、最初のシーンが持つシステムのオブジェクトを作ってから SCENE を読み込む
	public static void Start(string scene)
	{
		// The server is created once per process and kept for later Start calls.
		if (Server == null) {
			Server = new GameServer.Server();
			// GAME_SERVER_TIME: サーバーの時計をその日時から進める (イベントの期間を試すとき)
			string time = Environment.GetEnvironmentVariable("GAME_SERVER_TIME");
			if (!string.IsNullOrEmpty(time)) {
				// The offset is computed once, so the server clock starts at the given instant and
				// then advances in real time; a string that fails to parse throws FormatException.
				TimeSpan offset = DateTime.Parse(time, CultureInfo.InvariantCulture) - DateTime.Now;
				Server.Clock = () => DateTime.Now + offset;
			}
			// The server is started before the scene is built, so its BaseUrl is ready for the
			// ServerList rewrite.
			Server.Start();
		}
		// Clears engine state, then fills the scene and prefab tables, then builds the persistent
		// system objects; a scene loaded before the tables are filled would find no entry.
		EngineHost.Reset();
		SceneTable.Register();
		PrefabTable.Register();
		EngineHost.Build(SceneTable.BuildSystem);
		// MainSystem.Awake が設定ファイルを読んだ後、接続先をこのサーバーにする
		for (int i = 0; i < NetLib.NetEnv.ServerList.Length; i++) NetLib.NetEnv.ServerList[i] = Server.BaseUrl;
		// Runs after ServerList is redirected, so any request the scene makes goes to this
		// process's server.
		EngineHost.LoadScene(scene);
		// 最初のフレームで画面が出る (Start が済み、ボタンが押せるようになる)
		Frame();
	}

	// 例の起動: 前にログインした端末 (uinf がある) では、アプリと同じくタイトルからログインしてから SCENE へ進む
	public static void StartAsPlayer(string scene)
	{
		// A plain start is used when the title itself is asked for or when no saved "uinf" data
		// exists.
		if (scene == SceneManager.TITLE_SCENE || !Cryptosystem.ExistData("uinf")) {
			Start(scene);
			return;
		}
		Start(SceneManager.TITLE_SCENE);
		// The same button handlers a player would press: skip the intro, let 10 frames pass, then
		// press start.
		Call("MenuTitleController.OnSkipIntroButton");
		Step("frames:10");
		Call("MenuTitleController.OnPressedButtonStart");
		// Runs frames until the login leaves the title, giving up after 3000 frames.
		for (int i = 0; i < 3000 && EngineHost.LoadedScene == SceneManager.TITLE_SCENE; i++) Frame();
		// Login may land on another scene (for example the home menu), so the requested scene is
		// then loaded directly and given one frame.
		if (EngineHost.LoadedScene != scene) {
			EngineHost.LoadScene(scene);
			Frame();
		}
	}

	public static void Step(string step)
	{
		// Only the first colon splits, so "call:Type.Method:arg" yields verb "call" and argument
		// "Type.Method:arg".
		int colon = step.IndexOf(':');
		string verb = colon < 0 ? step : step.Substring(0, colon);
		string arg = colon < 0 ? "" : step.Substring(colon + 1);
		switch (verb) {
		case "frames":
			// frames:N runs N frames; 0 or a negative N runs none, and a non-number throws
			// FormatException.
			for (int i = int.Parse(arg); i > 0; i--) Frame();
			break;
		case "call":
			Call(arg);
			break;
		case "text": {
				string value;
				GameObject go = FindTarget(arg, out value);
				// The InputField text is written directly; no end-edit handler runs.
				go.GetComponent<InputField>().text = value;
				break;
			}
		case "slider": {
				// スライダーを動かす (シーンの onValueChanged の処理は call: で呼ぶ)
				string value;
				GameObject go = FindTarget(arg, out value);
				// Parsed with the invariant culture, so the decimal separator is always a dot.
				go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
				break;
			}
		case "drag": {
				// Unity の EventSystem のドラッグ: その場所のオブジェクトのハンドラーに、始め、その長さのドラッグ、終わりを 1 フレームの中で送る
				string value;
				GameObject go = FindTarget(arg, out value);
				// The event has no EventSystem and starts at position zero, which is what
				// OnBeginDrag receives.
				var ped = new PointerEventData(null);
				foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(ped);
				// Position and delta both take the given vector, so drag:Path=30,0 reports a
				// single 30-unit move to every IDragHandler.
				ped.position = ped.delta = ParseVector(value);
				foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(ped);
				foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(ped);
				break;
			}
		case "touch":
		case "move":
			// touch and move only record the point; the game sees it from the next frame on.
			s_Touch = ParseVector(arg);
			break;
		case "release":
			s_Touch = null;
			break;
		case "tilt":
			// The acceleration stays until another tilt step changes it.
			Input.acceleration = ParseVector(arg);
			break;
		case "dump":
			Console.Write(Dump());
			break;
		default:
			// An unknown verb stops the run with an exception instead of being skipped.
			throw new ArgumentException("unknown step: " + step);
		}
	}

	static void Frame()
	{
		// The held touch is reapplied before every frame, so a touch lasts until a release step.
		Input.SetTouch(s_Touch);
		EngineHost.Frame();
	}

	// Path=value の手順: 階層のパスで見つけたオブジェクトと = の後ろ
	static GameObject FindTarget(string arg, out string value)
	{
		// The argument must contain "="; without it eq is -1 and Substring throws
		// ArgumentOutOfRangeException.
		int eq = arg.IndexOf('=');
		GameObject go = GameObject.Find(arg.Substring(0, eq));
		if (go == null) throw new ArgumentException("no object at " + arg.Substring(0, eq));
		value = arg.Substring(eq + 1);
		return go;
	}

	static Vector2 ParseVector(string s)
	{
		// Expects "x,y"; a single number throws IndexOutOfRangeException, and parts after the
		// second are ignored.
		string[] p = s.Split(',');
		return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
	}

	// call:Type.Method[:arg] — ボタンの onClick のように、その型のアクティブなコンポーネントのメソッドを呼ぶ
	static void Call(string arg)
	{
		int colon = arg.IndexOf(':');
		string target = colon < 0 ? arg : arg.Substring(0, colon);
		string value = colon < 0 ? null : arg.Substring(colon + 1);
		// The last dot splits type from method, so a namespaced type such as A.B.Method resolves
		// to type A.B.
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		// Every loaded assembly is searched, and the first one that defines the full type name
		// wins.
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
		if (type == null) throw new ArgumentException("no type " + typeName);
		UnityEngine.Object obj = UnityEngine.Object.FindObjectOfType(type);
		if (obj == null) throw new ArgumentException("no active " + typeName);
		// The first method with that name and 0 or 1 parameters (1 when an argument follows the
		// colon) is chosen; overloads with the same count are not told apart.
		MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (value == null ? 0 : 1));
		if (m == null) throw new ArgumentException("no method " + target);
		Type argType = value == null ? null : m.GetParameters()[0].ParameterType;
		// A GameObject parameter is looked up by path through FindArg; any other type goes through
		// Convert.ChangeType, so "3" becomes int 3.
		object[] args = value == null ? null : new[] { argType == typeof(GameObject) ? FindArg(value) : Convert.ChangeType(value, argType, CultureInfo.InvariantCulture) };
		try {
			// Only exceptions thrown inside the invoked method are caught; lookup failures above
			// still stop the run.
			m.Invoke(obj, args);
		} catch (TargetInvocationException e) {
			// Unity と同じく、ボタンの処理の例外は記録して続ける
			EngineHost.LogException(e.InnerException);
		}
	}

	// GameObject の引数 (リストの行を渡すボタン): 階層のパス。同じ名前が並ぶときは末尾の [i] で i 番目 (0 から)
	static GameObject FindArg(string path)
	{
		// "List/Row[2]" becomes path "List/Row" with index 2; without brackets the index is 0.
		int index = 0;
		if (path.EndsWith("]")) {
			int b = path.LastIndexOf('[');
			index = int.Parse(path.Substring(b + 1, path.Length - b - 2), CultureInfo.InvariantCulture);
			path = path.Substring(0, b);
		}
		GameObject first = GameObject.Find(path);
		if (first == null) throw new ArgumentException("no object at " + path);
		// An object at the top of the hierarchy is returned as found, and any index is ignored.
		if (first.transform.parent == null) return first;
		// Only active siblings with the same name are counted, in child order; an index past their
		// count throws.
		return first.transform.parent.Cast<Transform>().Where(c => c.name == first.name && c.gameObject.activeInHierarchy).ElementAt(index).gameObject;
	}

	// 画面: シーン名、アクティブな Text すべて (階層のパス: 文字)、スライダーの値、鳴っている音、開いた URL
	public static string Dump()
	{
		var sb = new StringBuilder();
		sb.Append("scene: ").Append(EngineHost.LoadedScene).Append('\n');
		// Empty texts are skipped, and newlines are escaped so each text stays on one line.
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(t.text)) sb.Append(PathOf(t.transform)).Append(": ").Append(t.text.Replace("\n", "\\n")).Append('\n');
		// コードが選んだ絵 (数字の絵など)。空のプレースホルダーの絵 (オブジェクトの名前) は出さない
		foreach (Image img in UnityEngine.Object.FindObjectsOfType<Image>())
			if (img.sprite != null && img.sprite.name != "" && img.sprite.name != img.name) sb.Append("image: ").Append(PathOf(img.transform)).Append(": ").Append(img.sprite.name).Append('\n');
		// Every slider is listed, whatever its value.
		foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
			sb.Append("slider: ").Append(PathOf(s.transform)).Append(": ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append('\n');
		// Only sources that are playing and have a clip are listed.
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (a.isPlaying && a.clip != null) sb.Append("audio: ").Append(PathOf(a.transform)).Append(": ").Append(a.clip.name).Append('\n');
		foreach (string url in EngineHost.OpenedUrls) sb.Append("OpenURL: ").Append(url).Append('\n');
		return sb.ToString();
	}

	public static string PathOf(Transform t)
	{
		// Builds the hierarchy path recursively from the root, for example Canvas/HomeMenu/Menu.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
