using System;
using Net;
using UnityEngine;
using Xunit;

// ボス、ステージクリア、エンディング、イベントのオープニング
public class BossTests
{
	// イベント「バカボンのパパ襲来！」の期間に新しいプレイヤーでログインする (オープニングに着く)
	static void FirstLoginDuringEvent()
	{
		TestEnv.Start("OSR_MenuTitle");
		Host.Server.Clock = () => new DateTime(2016, 3, 5, 12, 0, 0);
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:200",
			"call:UserPolicyWindowController.OnClickYes", "frames:60",
			"text:NameInputWindow(Clone)/_inputField=おしり太郎", "call:NameInputWindowController.OnClickEndInput", "frames:900");
		Assert.Equal("OSR_OpeningStory", EngineHost.LoadedScene);
	}

	[Fact]
	public void FirstEndingPlaysTheMovieAndShowsOnePicture()
	{
		LoginTests.FirstLogin("おしり太郎");
		SceneManager.NextScene("OSR_Ending", true, false);
		Host.Step("frames:10");
		Assert.Equal("OSR_EndingImage", EngineHost.LoadedScene);
		Host.Step("frames:200");
		EndingImage image = UnityEngine.Object.FindObjectOfType<EndingImage>();
		Assert.True(image.endingCharaImages[0].activeSelf);
		Assert.False(image.endingCharaImages[1].activeSelf);
		Assert.True(image.BlackBG.color.a <= 0f);
		Assert.Empty(EngineHost.Errors);
	}
}
