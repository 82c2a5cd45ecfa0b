/*
 * Starts the title scene and checks its intro, both when skipped and when left to run out on its
 * own. The checks read the screen dump for texts and audio and look at which intro part is active.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void IntroPlaysWithTheTitleBgmAndSkipShowsTheTitleButtons()
	{
		TestEnv.Start("OSR_MenuTitle");
		Host.Step("frames:120");
		string screen = Host.Dump();
		Assert.Contains("Canvas/MenuTitle/_versionText: Ver.1.4.0", screen);
		Assert.Contains("audio: SoundManager: OSRM_BGM_0_OP", screen);
		Assert.Contains("SkipButton/Text: SKIP", screen);
		Assert.DoesNotContain("Facebookログイン", screen);

		Host.Step("call:MenuTitleController.OnSkipIntroButton");
		Host.Step("frames:10");
		screen = Host.Dump();
		Assert.DoesNotContain("SKIP", screen);
		Assert.Contains("Buttons/FacebookLoginButton/Text: Facebookログイン", screen);
		Assert.DoesNotContain("Facebookログアウト", screen);
		Assert.Contains("audio: SoundManager/Voice: V00_TITLE_REVERB", screen);
		// Skipping jumps straight to the fourth part of the intro.
		Assert.True(GameObject.Find("Canvas/MenuTitle/Intro/Part4").activeInHierarchy);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void IntroRunsThroughItsFourPartsIntoTheTitleButtonsByItself()
	{
		TestEnv.Start("OSR_MenuTitle");
		// After 1200 frames the intro is in its second part, and 3000 more frames bring up the
		// title buttons.
		Host.Step("frames:1200");
		Assert.True(GameObject.Find("Canvas/MenuTitle/Intro/Part2").activeInHierarchy);
		Host.Step("frames:3000");
		string screen = Host.Dump();
		Assert.Contains("Buttons/FacebookLoginButton/Text: Facebookログイン", screen);
		Assert.DoesNotContain("SKIP", screen);
		Assert.Empty(EngineHost.Errors);
	}
}
