/*
 * Follows the program from launch to a level and back: the timed splash, the title buttons, level
 * select and its unlocking, quitting, and PlayerData's round trip through the prefs file. Each
 * test first deletes the prefs file or calls Game.Launch, so no earlier save carries over.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashFadesThenTitleOffersPlaySoundMoreGamesRateAndEscapeQuits()
	{
		Game.Launch();
		Game.Do("wait 2.5");
		// At 2.5 s the splash banner is half faded, and the start ad waits until the splash ends
		// at about 5.1 s.
		Assert.Equal(0.5f, GUI.drawn.Find(d => d.text == "unityGalraTixBanner").color.a, 2);
		Assert.DoesNotContain("gamestart", Game.Printed());
		Game.Do("wait 2.6");
		Assert.Equal("ads: show banner 1\nads: show full-screen ad gamestart\n", Game.Printed());
		Assert.Equal(new[] { "play", "soundOnStyle", "moreGamesButtonStyle", "rateButtonStyle" }, Game.Buttons());

		Game.Do("click 400 362", "click 400 437", "click 400 512");
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("soundOffStyle", Game.Buttons());
		Assert.Equal("ads: show full-screen ad gamedefault\nApplication.OpenURL http://play.google.com/store/apps/details?id=com.example.crazygame\n", Game.Printed());

		Game.Do("click 400 287");
		// With nothing saved, only level 1 is open, so a single level button follows the first
		// four drawn buttons.
		Assert.Equal(new[] { "level" }, Game.Buttons()[4..]);
		Game.Do("key escape", "key escape");
		Assert.Equal("ads: show full-screen ad gameexit\nads: destroy\nApplication.Quit\n", Game.Printed());
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LevelSelectUnlocksOneBeyondProgressLoadsTheLevelAndComesBackWithoutSplash()
	{
		Game.Launch(savedProgress: 2);
		Game.Do("wait 5.1", "click 400 287");
		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, Game.Texts());

		// Progress 2 opens three levels; 267 312 is the third cell (152 + 80 * 2), and the loaded
		// index equals the level number.
		Game.Do("click 267 312");
		Assert.Contains("Loading...", Game.Texts());
		Assert.Equal(3, Application.loadedLevel);

		Game.Do("wait 1", "key escape");
		Game.Printed();
		Game.Do("click 400 400", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		// Coming back from a level skips the splash and goes straight to level select with its
		// banner ad.
		Assert.False(Game.Drawn("unityGalraTixBanner"));
		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, Game.Texts());
		Assert.EndsWith("ads: show banner 1\n", Game.Printed());
	}

	[Fact]
	public void PlayerDataSavesToPrefsAndLoadsBackWithDefaultsWhenNothingIsSaved()
	{
		File.Delete("PlayerPrefs.txt");
		PlayerData.Instance.Init();
		PlayerData.LoadFromPrefs();
		Assert.Equal((0, 0, true), (PlayerData.GetProgress(), PlayerData.Instance.m_nCredits, PlayerData.IsSoundEnabled()));

		PlayerData.SetProgress(4);
		PlayerData.Instance.m_nCredits = 7;
		PlayerData.EnableSound(false);
		PlayerData.SaveToPrefs();
		PlayerData.Instance.Init();
		PlayerData.LoadFromPrefs();
		Assert.Equal((4, 7, false), (PlayerData.GetProgress(), PlayerData.Instance.m_nCredits, PlayerData.IsSoundEnabled()));
		Assert.Contains("Marble$progress=4", File.ReadAllText("PlayerPrefs.txt"));
	}
}
