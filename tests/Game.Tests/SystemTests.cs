/*
 * Checks shared system code on its own: the system dialog's answer callback, the sound manager's
 * volume and its delayed sound effects, and scene changes that keep the persistent system objects.
 * PurchaseTests checks that purchase requests report their outcomes through a registered callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SystemTests
{
	[Fact]
	public void DialogShowsMessageAndAnswersYesOrNoThroughItsCallback()
	{
		TestEnv.Start("OSR_MenuTitle");
		var answers = new List<SystemUIDialog.BUTTON>();
		SystemManager.Instance.gSystemDialog.OpenDialog("Window00", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.MIDDLE_CENTER, "一行目\n二行目", "確認", b => answers.Add(b));
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 確認", screen);
		// Each line of a message containing a newline appears as its own text line in the dump.
		Assert.Contains(": 一行目\n", screen);
		Assert.Contains(": 二行目\n", screen);
		Host.Step("call:UIDialogListController.OnPressedButtonYes");
		// One frame lets the dialog close, so that its text is gone from the next dump.
		Host.Step("frames:1");
		Assert.Equal(new[] { SystemUIDialog.BUTTON.YES }, answers);
		Assert.DoesNotContain("一行目", Host.Dump());

		SystemManager.Instance.gSystemDialog.OpenDialog("WindowNotice", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.TOP_LEFT, "消しますか", "", b => answers.Add(b));
		// No frame is stepped here, because the callback fires within the button call itself.
		Host.Step("call:UIDialogListController.OnPressedButtonNo");
		Assert.Equal(new[] { SystemUIDialog.BUTTON.YES, SystemUIDialog.BUTTON.NO }, answers);
	}

	[Fact]
	public void SoundManagerPlaysBgmAtTheMasterVolumeAndDelaysSoundEffects()
	{
		TestEnv.StartEmpty();
		SoundManager.MasterBGMVolume = 0.25f;
		SoundManager.PlayBGM(BgmNo.OSRM_BGM_0_OP);
		AudioSource bgm = SoundManager.Instance.GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		Assert.Equal("OSRM_BGM_0_OP", bgm.clip.name);
		// The BGM source takes the master volume as its volume.
		Assert.Equal(0.25f, bgm.volume);
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.5f);
		// The effect has not played yet; it shows up only after 31 frames.
		Assert.Equal(new[] { "OSRM_BGM_0_OP" }, AudioSource.Played);
		Host.Step("frames:31");
		Assert.Equal(new[] { "OSRM_BGM_0_OP", "_01_NEXT" }, AudioSource.Played);
		SoundManager.StopBGM();
		Assert.False(bgm.isPlaying);
		// The master volume is static, so it is set back for the tests that follow.
		SoundManager.MasterBGMVolume = 1f;
	}

	[Fact]
	public void NextSceneLoadsTheSceneAndKeepsTheSystemObjects()
	{
		TestEnv.Start("OSR_MenuTitle");
		TestEnv.RegisterEmpty();
		SystemManager system = SystemManager.Instance;
		SceneManager.NextScene("OSR_Test", true);
		// Passing true shows the loading screen until the load finishes.
		Assert.True(SystemManager.Instance.gSystemNowLoading.gameObject.activeSelf);
		Host.Step("frames:1");
		Assert.Equal("OSR_Test", EngineHost.LoadedScene);
		Assert.Null(GameObject.Find("Canvas/MenuTitle"));
		Assert.NotNull(GameObject.Find("TestScreen"));
		// The same SystemManager instance outlives the scene change.
		Assert.True(system == SystemManager.Instance);
		Host.Step("frames:2");
		// The loading screen hides two frames after the load.
		Assert.False(SystemManager.Instance.gSystemNowLoading.gameObject.activeSelf);
	}
}

public class PurchaseTests
{
	[Fact]
	public void StoreAnswersUnpaidSoThePurchaseIsCancelledAndUnknownProductsAreRefused()
	{
		var results = new List<PurchaseResult>();
		PurchaseManager.PurchaseCallBack cb = (r, stones, msg) => results.Add(r);
		PurchaseManager.SetCallBackFunction(cb);
		try {
			PurchaseManager.Instance.ProductCodes = new[] { "jewel_001" };
			PurchaseManager.StartPurchase("jewel_001", 0);
			PurchaseManager.StartPurchase("jewel_999", 1);
		} finally {
			// The callback is removed in the finally block even if a call throws, so later tests
			// receive nothing from it.
			PurchaseManager.UnsetCallBackFunction(cb);
		}
		// A listed product ends cancelled because the store answers unpaid, while an unlisted code
		// is refused.
		Assert.Equal(new[] { PurchaseResult.PURCHASE_REQUEST_CANCEL, PurchaseResult.DO_NOT_SUPPORTED }, results);
	}
}
