/*
 * Drives one level through Game's typed commands and checks what a player would see: labels and
 * buttons drawn by GUI, positions and velocities of named objects, printed audio and ad lines, and
 * the loaded level. Most tests begin with Game.PlayLevel, which leaves the level just past its
 * countdown, then advance time with "wait" and give input with axis, button, touch, hold and click
 * commands. Game.Printed clears what it returns, so a test calls it once to drop earlier output
 * before comparing exact text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level start, moving, the camera, checkpoints, the clock, pause, the finish and restarts.</summary>
public class LevelTests
{
	[Fact]
	public void LevelStartsWithMusicClockCoinsButtonsAndCountdownThenTheMarbleMoves()
	{
		Game.Launch();
		// A MusicPlayer built by hand outside any level, with no marble present, must still start
		// playing and stay at the root of the hierarchy.
		GameObject lone = new GameObject("MusicPlayer");
		lone.AddComponent<AudioSource>();
		lone.AddComponent<MusicPlayer>().Initialize();
		Assert.True(lone.audio.isPlaying && lone.transform.parent == null);
		Object.Destroy(lone);
		Game.Do("wait 5.1", "click 400 287", "click 267 152", "wait 0.1");
		GameObject music = Game.Object("MusicPlayer(Clone)");
		Assert.Same(Game.Object("Marble").transform, music.transform.parent);
		Assert.True(music.audio.isPlaying);
		Assert.Equal(new[] { "02:00", "00/03" }, Game.Texts());
		Assert.Equal("(600, 90, 120, 120)", Game.Get<GUITexture>("JumpButtonTexture").pixelInset.ToString());
		Assert.Equal("(104, 90, 120, 120)", Game.Get<GUITexture>("MoveJoystickTexture").pixelInset.ToString());

		// Counted from the "wait 0.1" above, "3" is up at 2.1 s, "1" at 4.6 s and "Go!" at 5.1 s;
		// Vertical held during the count must leave the marble still.
		Game.Do("wait 2");
		Assert.Contains("3", Game.Texts());
		Game.Do("axis Vertical 1", "wait 2.5");
		Assert.Contains("1", Game.Texts());
		Assert.Equal(0, Game.Velocity.z);
		Game.Do("wait 0.5");
		Assert.Contains("Go!", Game.Texts());
		Game.Do("wait 1.2");
		Assert.True(Game.Velocity.z > 1);
		Assert.Contains("01:59", Game.Texts());

		// Pause, then 400 270, which restarts the level; the restart must keep the same single
		// music clone rather than add a second one.
		Game.Do("key escape", "click 400 270", "wait 0.1");
		Assert.Same(music, Engine.objects.Single(o => o.name == "MusicPlayer(Clone)"));
	}

	[Fact]
	public void MarbleSteersAlongTheCameraMoreOnTheGroundCoastsAndJumpsOnlyFromTheGround()
	{
		Game.PlayLevel();
		// Mouse X for 0.75 s orbits the camera until its forward lies along world x, so rolling
		// forward then gains x speed and almost no z.
		Game.Do("axis Mouse X 1", "wait 0.75", "axis Mouse X 0", "axis Vertical 1", "wait 0.2");
		float groundGain = Game.Velocity.x;
		Assert.True(groundGain > 1 && Mathf.Abs(Game.Velocity.z) < 0.05f);
		// The rolling sound's volume follows speed as clamp01(speed / 5), so a speed of 2.5 gives
		// 0.5; the check holds to one decimal.
		Assert.Equal(Mathf.Clamp01(groundGain / 5), Game.Get<AudioSource>("Marble").volume, 1);

		Game.Do("axis Vertical 0", "wait 1");
		float coasting = Game.Velocity.x;
		Assert.True(coasting < groundGain / 2 && coasting > 0);
		// Forward input held for 0.2 s in the air must add less than half the x speed that the
		// same input gave on the ground.
		Game.Do("button Jump 1", "wait 0.05", "button Jump 0", "axis Vertical 1", "wait 0.2", "axis Vertical 0");
		Assert.True(Game.Velocity.y > 0);
		Assert.True(Game.Velocity.x - coasting < groundGain / 2);
		float rising = Game.Velocity.y;
		Game.Do("button Jump 1", "wait 0.05", "button Jump 0");
		Assert.True(Game.Velocity.y < rising);
	}

	[Fact]
	public void OnScreenButtonsSteerAndJumpAndAreOffWhilePausedOrFinished()
	{
		Game.PlayLevel();
		// 164 is the joystick inset's left edge 104 plus half its width 120, and 200 is 50 pixels
		// off its centre height 90 + 60, so this hold drives the marble forward; 660 150 is the
		// centre of the jump button.
		Game.Do("hold 164 200", "wait 0.3", "release");
		Assert.True(Game.Velocity.z > 0.5f);
		Game.Do("hold 660 150", "wait 0.05", "release");
		Assert.True(Game.Velocity.y > 2);
		Assert.False(Game.Get<GUITexture>("ActivateButtonTexture").enabled);

		Game.Do("key escape");
		Assert.False(Game.Get<GUITexture>("JumpButtonTexture").enabled || Game.Get<GUITexture>("MoveJoystickTexture").enabled);
		Game.Do("key escape");
		Assert.True(Game.Get<GUITexture>("JumpButtonTexture").enabled);
		Game.Do("wait 1");
		Game.Finish();
		Assert.False(Game.Get<GUITexture>("JumpButtonTexture").enabled);
	}

	[Fact]
	public void AJumpWhileRollingCarriesTheMarbleForward()
	{
		float Roll(bool jump)
		{
			Game.PlayLevel();
			// Without a jump the slot holds "wait 0", which passes no time, so both runs keep the
			// same timing and differ only in the jump.
			Game.Do("axis Vertical 1", "wait 1", "axis Vertical 0", jump ? "button Jump 1" : "wait 0", "wait 0.05", "button Jump 0", "wait 1");
			return Game.Position("Marble").z;
		}
		Assert.True(Roll(jump: true) > Roll(jump: false) + 0.01f);
	}

	[Fact]
	public void CameraOrbitsByDragAndOnlyLooksAtTheMarbleInALookAtZone()
	{
		Game.PlayLevel();
		// At spawn the camera sits 0.51 above the marble and 1.41 behind it on z; comparing
		// printed vectors checks this to two decimals.
		Assert.Equal("(0.00, 0.51, -1.41)", (Game.Position("MainCamera") - Game.Position("Marble")).ToString());
		Game.Do("axis Mouse X 1", "wait 0.75");
		Assert.True(Game.Position("MainCamera").x < -1.3f);

		// In the look-at zone the camera stops following: its position holds while the marble
		// rolls, and it only turns so that its forward points at the marble.
		Game.Do("touch Marble CamCollider", "wait 0.02");
		Vector3 still = Game.Position("MainCamera");
		Game.Do("axis Vertical 1", "wait 0.5");
		Assert.Contains("AudioManager plays camera zone", Game.Printed());
		Assert.Equal(still, Game.Position("MainCamera"));
		Vector3 toMarble = Vector3.Normalize(Game.Position("Marble") - still);
		Assert.Equal(toMarble.ToString(), Game.Object("MainCamera").transform.forward.ToString());
	}

	[Fact]
	public void CheckpointShowsForTwoSecondsThenRespawnsThereWithItsClockAndCameraAngles()
	{
		Game.PlayLevel();
		Game.Do("touch Marble Checkpoint", "wait 0.02");
		Assert.Contains("Checkpoint!", Game.Texts());
		Game.Do("wait 2.1");
		Assert.DoesNotContain("Checkpoint!", Game.Texts());

		// An ocean fall after the checkpoint respawns the marble 1.1 s later at the checkpoint,
		// with the clock at 01:30 and the camera 1.3 toward -x and 0.75 above it.
		Game.Do("touch Marble OceanCollider", "wait 1.1");
		Assert.Equal(new Vector3(0, 0.25f, 8), Game.Position("Marble"));
		Assert.Contains("01:30", Game.Texts());
		Vector3 camera = Game.Position("MainCamera") - Game.Position("Marble");
		Assert.Equal(new Vector3(-1.3f, 0.75f, 0).ToString(), camera.ToString());
	}

	[Fact]
	public void ClockCountsDownStandsStillWhilePausedAndTurnsRedAtZero()
	{
		Game.PlayLevel();
		Game.Do("wait 1");
		Assert.Contains("01:59", Game.Texts());
		// Three paused seconds must not move the clock, and the 0.1 s after resuming is too short
		// to tick it.
		Game.Do("key escape", "wait 3", "key escape", "wait 0.1");
		Assert.Contains("01:59", Game.Texts());
		Game.Do("wait 60");
		Assert.Contains("00:59", Game.Texts());
		Game.Do("wait 60");
		Assert.Equal(Color.red, GUI.drawn.Last(d => d.text == "00:00").color);
	}

	[Fact]
	public void PauseFreezesAndOffersResumeRestartSoundAndMenu()
	{
		Game.PlayLevel();
		Game.Printed();
		Game.Do("key escape");
		Assert.True(Game.Drawn("pauseBox"));
		Assert.Equal((0f, true, 0f), (Time.timeScale, AudioListener.pause, Game.Get<AudioSource>("Marble").volume));
		Assert.Equal("ads: show banner 1\nads: show full-screen ad gamepause\n", Game.Printed());
		Game.Do("click 400 205");
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
		Assert.Equal("ads: close banner\n", Game.Printed());

		// From the pause box, 400 335 turns sound off, 400 270 restarts the same level with a new
		// Marble object, and 400 400 returns to the menu and removes the music clone.
		Game.Do("key escape", "click 400 335", "wait 0.02");
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("soundOffStyle", Game.Buttons());
		GameObject marble = Game.Object("Marble");
		Game.Do("click 400 270", "wait 0.1");
		Assert.Equal((1, 1f), (Application.loadedLevel, Time.timeScale));
		Assert.NotSame(marble, Game.Object("Marble"));

		Game.Do("key escape", "click 400 400", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.DoesNotContain(Engine.objects, o => o.name == "MusicPlayer(Clone)");
	}

	[Fact]
	public void FinishWithEveryCoinStopsEasesShrinksSavesAndOffersNext()
	{
		Game.PlayLevel();
		// A finish without every coin does not end the level, so the clock runs on to 01:58.
		Game.Do("touch Marble Finish", "wait 1.5");
		Assert.Contains("01:58", Game.Texts());
		Game.Do("touch Marble Coin1", "touch Marble Coin2", "wait 0.02");
		Assert.Contains("02/03", Game.Texts());
		Assert.False(Game.Object("Coin1").activeSelf);
		// With all coins the finish freezes the camera and the clock and eases the marble onto
		// FinishPos within 2 s; 3.1 s later the marble is at 0.01 scale and the box with the saved
		// progress appears.
		Game.Do("touch Marble Coin3", "touch Marble Finish");
		Vector3 camera = Game.Position("MainCamera");
		Game.Do("wait 2");
		Assert.True((Game.Position("FinishPos") - Game.Position("Marble")).magnitude < 0.05f);
		Assert.Equal(camera, Game.Position("MainCamera"));
		Assert.Contains("01:58", Game.Texts());
		Game.Do("wait 3.1");
		Assert.Equal(0.01f, Game.Object("Marble").transform.localScale.x, 3);
		Assert.Equal(new[] { "Remaining Time: 01:58", "Coins Collected: 03/03" }, Game.Texts());
		Assert.Equal(new[] { "finishMenu", "finishRestart", "finishNext" }, Game.Buttons());
		Assert.Equal(1, PlayerPrefs.GetInt("Marble$progress"));

		Game.Do("click 573 448");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void CompletingTheLastLevelShowsRateAndTheGiftAd()
	{
		// Level 10 sits in the second column: PlayLevel clicks x 517 and y 152 + 80 * ((10 - 1) %
		// 5) = 472.
		Game.PlayLevel(10);
		Game.Finish();
		Game.Do("click 573 448", "wait 5.1");
		Assert.Equal(11, Application.loadedLevel);
		Game.Printed();
		Game.Finish();
		Assert.Equal(new[] { "finishMenu", "finishRestart", "rateButtonStyle" }, Game.Buttons());
		Assert.Equal("ads: show full-screen ad gamegift\nGame Gift\n", string.Concat(Game.Printed().Split('\n').Where(l => l.StartsWith("ads") || l == "Game Gift").Select(l => l + "\n")));
		Assert.Equal(11, PlayerPrefs.GetInt("Marble$progress"));
	}

	[Fact]
	public void AFinishWithNoTimeLeftAfterARestartInPlaceShowsFailed()
	{
		Game.PlayLevel();
		Game.Finish();
		// 390 448 restarts in place; 126 s covers the 5.1 s countdown and the whole 120 s clock,
		// so no time is left at the next finish.
		Game.Do("click 390 448", "wait 126");
		Game.Finish();
		Assert.Equal(new[] { "You have run out of time!", "Coins Collected: 03/03" }, Game.Texts());
		Assert.Equal(new[] { "finishMenu", "finishRestart" }, Game.Buttons());
		GameObject marble = Game.Object("Marble");
		Game.Do("click 390 448", "wait 0.1");
		Assert.NotSame(marble, Game.Object("Marble"));
	}

	[Fact]
	public void RestartInPlacePutsEverythingBackAndDropsRequestsWithinThreeAndAHalfSeconds()
	{
		Game.PlayLevel();
		Game.Do("touch Marble TimeModifier", "touch Marble DoorButtonTriggerer", "touch Marble LiftTriggerer", "wait 2");
		Game.Finish();
		Game.Do("click 390 448", "wait 0.1");
		Assert.Equal(new[] { "02:00", "00/03" }, Game.Texts());
		Assert.True(Game.Object("Coin1").activeSelf && Game.Object("TimeModifier").activeSelf);
		Assert.Equal(new Vector3(0, -0.05f, -3), Game.Position("Lift"));
		Assert.Equal("doorLeftClose", Game.Get<Animation>("DoorLeft").playedClip);
		Assert.Equal(new Vector3(0, 0.25f, 0), Game.Position("Marble"));
		Assert.Equal(0.01f, Game.Object("Marble").transform.localScale.x);

		// Once the new countdown has ended, an ocean fall prints "countdown" within 3.2 s; a
		// second fall 3.2 s after the first prints none within 3.5 s, as requests that close
		// together are dropped.
		Game.Do("wait 5");
		Game.Printed();
		Game.Do("touch Marble OceanCollider", "wait 3.2");
		Assert.Contains("countdown", Game.Printed());
		Game.Do("touch Marble OceanCollider", "wait 3.5");
		Assert.DoesNotContain("countdown", Game.Printed());
	}
}
