// テストの共通: エンジンの状態は静的なので並列に走らせない。データフォルダはプロセスごとに新しく作る
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestEnv
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "osr-tests-" + Guid.NewGuid().ToString("N"));

	static TestEnv()
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
	}

	// example と同じ入口でシーンを起動する
	public static void Start(string scene)
	{
		Host.Start(scene);
	}

	// システムのオブジェクトだけで、シーンの中身が空のシーン
	public static void RegisterEmpty()
	{
		UnityEngine.EngineHost.Scenes["OSR_Test"] = () => SceneTable.Add(null, "TestScreen");
	}

	public static void StartEmpty()
	{
		RegisterEmpty();
		Host.Start("OSR_Test");
	}
}
