// テストの共通: エンジンの状態は静的なので並列に走らせない。データフォルダはプロセスごとに新しく作る
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestEnv
{
	/// <summary>
	/// A new GUID gives each test process its own data folder.
	/// </summary>
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "osr-tests-" + Guid.NewGuid().ToString("N"));

	static TestEnv()
	{
		// The static constructor runs on the first use of TestEnv, before any scene starts, so the
		// game reads this folder.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
	}

	// example と同じ入口でシーンを起動する。データフォルダのファイルを消し、空いたポートに新しいサーバーを立てる
	public static void Start(string scene)
	{
		// フォルダは残す (TerminalPath が Android のフォルダのパスを覚えている)
		if (Directory.Exists(DataPath)) foreach (string f in Directory.GetFiles(DataPath, "*", SearchOption.AllDirectories)) File.Delete(f);
		if (Host.Server != null) Host.Server.Stop();
		// Each start gets a new server on a free port that stores its data in the same folder.
		Host.Server = new GameServer.Server(GameServer.Server.FreePort(), null, DataPath);
		Host.Server.Start();
		FacebookAndroid.logout();
		Host.Start(scene);
	}

	// システムのオブジェクトだけで、シーンの中身が空のシーン
	public static void RegisterEmpty()
	{
		// The scene factory adds only the TestScreen object, so everything else comes from the
		// system objects.
		UnityEngine.EngineHost.Scenes["OSR_Test"] = () => SceneTable.Add(null, "TestScreen");
	}

	public static void StartEmpty()
	{
		RegisterEmpty();
		Start("OSR_Test");
	}

	// ログインしているプレイヤーの、サーバーにある記録
	public static JsonObject Player()
	{
		// The record is looked up by the user_id that the client is currently logged in with.
		return Host.Server.Users.Load(Net.DD_UserData.GetUserData().user_id);
	}

	// その記録を書き換える (ほかの画面やほかのプレイヤーがしたこと、テストの前提)
	public static void EditPlayer(Action<JsonObject> edit)
	{
		JsonObject user = Player();
		edit(user);
		// The edited object is saved back, so the change only takes effect for the client through
		// later server calls.
		Host.Server.Users.Save(user);
	}

	public static void Steps(params string[] steps)
	{
		foreach (string s in steps) Host.Step(s);
	}

	// サーバーにつながらない間に手順を進め、その画面を返す。そのあと通信エラーのリトライに「いいえ」と答える (タイトルへ)
	public static string StepsOffline(params string[] steps)
	{
		// The server stays stopped only while the steps run and the screen is dumped.
		Host.Server.Stop();
		Steps(steps);
		string screen = Host.Dump();
		Host.Server.Start();
		Steps("call:UIDialogListController.OnPressedButtonNo", "frames:120");
		return screen;
	}
}
