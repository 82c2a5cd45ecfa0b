/*
 * Checks the lower layers that the game screens rely on: AES encryption, encrypted save files
 * under the data folder, decoding master-data tables from JSON and fetching them through the
 * request queue, and the scene loop that runs component Awake, Start and Update. Tests that touch
 * engine or save state first bring up their environment through TestEnv. SceneManagerStep loads a
 * scene and advances one frame so that later assertions see the new scene.
 */
using System.Linq;
using System.Text;
using Net;
using NetLib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FoundationTests
{
	[Fact]
	public void AesRoundTripRestoresThePlainText()
	{
		byte[] key = Encoding.UTF8.GetBytes("0123456789abcdef"), iv = Encoding.UTF8.GetBytes("fedcba9876543210");
		// The payload mixes multi-byte UTF-8 text with a 200-character run, so the round trip
		// covers non-ASCII bytes and an input many cipher blocks long.
		byte[] plain = Encoding.UTF8.GetBytes("{\"uid\":12345,\"name\":\"おしり前マン\",\"pad\":\"" + new string('x', 200) + "\"}");
		byte[] enc = Util.EncryptByte(key, iv, plain);
		// Only the first plain.Length bytes are compared, so the check still holds when the cipher
		// text is longer than the input.
		Assert.NotEqual(plain, enc.Take(plain.Length).ToArray());
		byte[] dec = Util.DecryptByte(key, iv, enc);
		Assert.Equal(plain, dec);
	}

	[Fact]
	public void CryptosystemSavesEncryptedAndLoadsBackFromTheDataFolder()
	{
		TestEnv.Start("OSR_MenuTitle");
		Assert.True(Cryptosystem.SaveData("foundation_test", "秘密のデータ"));
		// The raw file is read directly to prove that the stored bytes are not the plain text.
		string onDisk = System.IO.File.ReadAllText(TerminalPath.persistentDataPath + "/foundation_test");
		// The persistent data path has to lie inside the test environment's data folder, so saves
		// never land outside it.
		Assert.StartsWith(TestEnv.DataPath, TerminalPath.persistentDataPath);
		Assert.DoesNotContain("秘密", onDisk);
		string loaded = null;
		Assert.True(Cryptosystem.LoadData("foundation_test", ref loaded));
		Assert.Equal("秘密のデータ", loaded);
		// After deletion, ExistData and LoadData both report false, so LoadData signals a missing
		// file through its return value.
		Assert.True(Cryptosystem.DeleteData("foundation_test"));
		Assert.False(Cryptosystem.ExistData("foundation_test"));
		Assert.False(Cryptosystem.LoadData("foundation_test", ref loaded));
	}

	[Fact]
	public void MasterDataTableDecodesFromJsonAndLooksUpByDay()
	{
		var table = new SD_LoginBonus();
		table.Decode("[{\"day\":1,\"desc\":\"ジュエル\",\"type\":1,\"num\":5},{\"day\":2,\"desc\":\"コイン\",\"type\":2,\"num\":300}]");
		Assert.True(table.isLoaded);
		Assert.Equal(2, table.ParamNum);
		Assert.Equal(300, table.GetParamByDay(2).num);
		// A day with no row gives null rather than throwing.
		Assert.Null(table.GetParamByDay(3));
		var broken = new SD_LoginBonus();
		// Malformed JSON leaves isLoaded false instead of throwing.
		broken.Decode("not json");
		Assert.False(broken.isLoaded);

		// サーバーから表を落とす (ReqManager): 終わりの知らせの中で次の表を頼んでも、それも届く
		TestEnv.StartEmpty();
		var bonus = new SD_LoginBonus();
		var tips = new SD_TipsText();
		bool done = false;
		// The second table is queued and started from inside the first completion callback, and
		// that nested batch must still finish within the ten stepped frames.
		ReqManager.Instance.AddLoadQueue(new ReqSD(bonus));
		ReqManager.Instance.Begin(1, u => {
			ReqManager.Instance.AddLoadQueue(new ReqSD(tips));
			ReqManager.Instance.Begin(1, u2 => done = true);
		});
		Host.Step("frames:10");
		Assert.True(bonus.isLoaded && tips.isLoaded && done);
	}

	[Fact]
	public void SceneRunsProjectComponentsThroughAwakeStartAndUpdate()
	{
		TestEnv.Start("OSR_MenuTitle");
		MainSystem system = MainSystem.Instance;
		// The test environment reports the Android platform.
		Assert.Equal(Platform.Android, MainSystem.Platform);
		Image thunderImage = GameObject.Find("Canvas/MenuTitle/Intro/Part1/thunder/targetImage").GetComponent<Image>();
		// Image_Animation.Update: 再生していなければ対象の画像を消し、再生中 (MenuTitleController のコルーチンが鳴らす雷) は出す
		Assert.False(thunderImage.enabled);
		thunderImage.GetComponentInParent<Image_Animation>().Play();
		Host.Step("frames:1");
		Assert.True(thunderImage.enabled);
		// MainSystem は DontDestroyOnLoad で次のシーンにも残る
		SceneManagerStep("OSR_MenuTitle");
		Assert.True(system == MainSystem.Instance);
		Assert.NotNull(GameObject.Find("Canvas/MenuTitle"));
		// MainSystem を持つシーンが来ても、その二つ目は Awake で消え、残る方がコルーチンを回す
		EngineHost.Scenes["OSR_Test"] = () => SceneTable.Add(null, "MainSystem", typeof(MainSystem));
		SceneManagerStep("OSR_Test");
		Host.Step("frames:1");
		// A non-null handle from SetCoroutine shows that the surviving instance can still run
		// coroutines.
		Assert.NotNull(MainSystem.SetCoroutine(Enumerable.Empty<object>().GetEnumerator()));
		Assert.True(system == MainSystem.Instance);
	}

	/// <summary>
	/// Loads the scene and steps one frame so the load has taken effect before the caller asserts
	/// on it.
	/// </summary>
	static void SceneManagerStep(string scene)
	{
		Application.LoadLevel(scene);
		Host.Step("frames:1");
	}
}
