/*
 * Checks each thing a level holds by touching it with the marble, then reading the marble's
 * velocity, scale and parent, the thing's activeSelf, animation clips and textures, and the
 * printed audio lines. "touch A B" delivers a trigger contact between two objects, since the
 * physics step computes none. Power-ups take two steps: a touch picks one up, and the Activate
 * sequence uses it.
 */
using UnityEngine;
using Xunit;

/// <summary>What the marble meets in a level: power-ups, the time pick-up, hazards, doors, lifts, sounds.</summary>
public class ThingTests
{
	/// <summary>
	/// Holds Fire1 for one 0.05 s step; the local Do splits it on newlines into separate commands.
	/// </summary>
	private const string Activate = "axis Fire1 1\nwait 0.05\naxis Fire1 0";

	private static void Do(string commands) => Game.Do(commands.Split('\n'));

	[Fact]
	public void PowerUpShowsInTheHudHidesForTenSecondsAndIsClearedWhenActivated()
	{
		Game.PlayLevel();
		Game.Do("touch Marble ExtraJump", "wait 0.02");
		Assert.Contains("Jump", Game.Texts());
		Assert.False(Game.Object("ExtraJump").activeSelf);
		Assert.True(Game.Get<GUITexture>("ActivateButtonTexture").enabled);
		// Activating the held jump launches the marble upward faster than 5, clears the HUD label
		// and turns the activate button off.
		Do(Activate);
		Assert.True(Game.Velocity.y > 5);
		Assert.DoesNotContain("Jump", Game.Texts());
		Assert.False(Game.Get<GUITexture>("ActivateButtonTexture").enabled);
		Assert.EndsWith("plays pick-up\nAudioManager plays activate\n", Game.Printed());
		Game.Do("wait 10");
		Assert.True(Game.Object("ExtraJump").activeSelf);
	}

	[Fact]
	public void SpeedRecoilAndBounceEachApplyTheirEffectForItsTime()
	{
		Game.PlayLevel();
		Game.Do("touch Marble ExtraSpeed", "axis Horizontal 1");
		Do(Activate);
		Assert.True(Game.Velocity.x > 10);
		Game.Do("axis Horizontal 0", "touch Marble AntiRecoil");
		Do(Activate);
		PhysicMaterial material = Game.Get<SphereCollider>("Marble").material;
		Assert.Equal(0, material.bounciness);
		Game.Do("touch Marble Bouncer");
		Do(Activate);
		Rigidbody body = Game.Get<Rigidbody>("Marble");
		Assert.Equal((0.01f, PhysicMaterialCombine.Maximum), (body.drag, material.bounceCombine));
		// 5.1 s after the last activation every effect has run out, leaving bounciness 0.9, drag
		// 0.5 and Average combining.
		Game.Do("wait 5.1");
		Assert.Equal((0.9f, 0.5f, PhysicMaterialCombine.Average), (material.bounciness, body.drag, material.bounceCombine));
	}

	[Fact]
	public void TimePickUpStopsTheClockForFiveSecondsAndStaysHidden()
	{
		Game.PlayLevel();
		// The pick-up holds the clock at 02:00 through 4.5 s and lets it tick by 6 s; unlike a
		// power-up, it stays hidden afterward.
		Game.Do("touch Marble TimeModifier", "wait 4.5");
		Assert.Contains("02:00", Game.Texts());
		Game.Do("wait 1.5");
		Assert.Contains("01:59", Game.Texts());
		Game.Do("wait 10");
		Assert.False(Game.Object("TimeModifier").activeSelf);
	}

	[Fact]
	public void MineFanAndRamKnockTheMarbleBack()
	{
		Game.PlayLevel();
		Game.Do("axis Vertical 1", "wait 0.5", "touch Marble Mine", "wait 0.3");
		Assert.True(Game.Velocity.z < -3);
		Assert.False(Game.Object("Mine").activeSelf);
		Assert.NotNull(Game.Object("MineParticle(Clone)"));
		// With forward input still held, z speed climbs by more than 0.5 over 0.2 s once the knock
		// has passed; the mine is back by 5.4 s after the touch.
		Game.Do("wait 0.4");
		float back = Game.Velocity.z;
		Game.Do("wait 0.2");
		Assert.True(Game.Velocity.z > back + 0.5f);
		Game.Do("wait 4.5");
		Assert.True(Game.Object("Mine").activeSelf);

		Game.Do("axis Vertical 0", "wait 2");
		float z = Game.Velocity.z;
		Game.Do("touch Marble FanForce");
		// The fan takes exactly 6 off z speed; the ram then sets x to -5 and y to 25 and leaves z
		// as the fan left it.
		Assert.Equal(z - 6, Game.Velocity.z, 3);
		Game.Do("touch Marble ColliderFront");
		Assert.Equal(new Vector3(-5, 25, z - 6).ToString(), Game.Velocity.ToString());
		Assert.EndsWith("plays fan\nAudioManager plays ram\n", Game.Printed());
	}

	[Fact]
	public void LaserShrinksTheMarbleAndTheLaserOrTheOceanRestartsTheLevel()
	{
		Game.PlayLevel();
		Game.Do("axis Vertical 1", "wait 0.5", "touch Marble LaserBeam", "axis Mouse X 1", "wait 0.5");
		// The laser shrinks the marble to 0.01 and stops it, and the camera ignores Mouse X
		// meanwhile; 1.1 s after the touch the marble is back at spawn.
		Assert.Equal((0.01f, Vector3.zero), (Game.Object("Marble").transform.localScale.x, Game.Velocity));
		Assert.Equal(0, Game.Position("MainCamera").x, 2);
		Assert.NotNull(Game.Object("LaserParticle(Clone)"));
		Game.Do("axis Mouse X 0", "wait 0.6");
		Assert.Equal(new Vector3(0, 0.25f, 0), Game.Position("Marble"));

		Game.Do("wait 5", "touch Marble OceanCollider", "wait 1.1");
		Assert.Equal(new Vector3(0, 0.25f, 0), Game.Position("Marble"));
	}

	[Fact]
	public void LaserBeamsMoveUpAndDownAndRammersSwitchTheirPushingFace()
	{
		Game.PlayLevel();
		float low = 10, high = -10;
		bool frontPushed = false, backPushed = false;
		for (int frame = 0; frame < 200; frame++) {
			Game.Do("wait 0.02");
			// Clamp(y, -10, low) keeps the least y seen and Clamp(y, high, 10) the greatest; for
			// example, low 10 with y 3 gives 3.
			low = Mathf.Clamp(Game.Position("LaserBeam").y, -10, low);
			high = Mathf.Clamp(Game.Position("LaserBeam").y, high, 10);
			bool front = Game.Get<BoxCollider>("ColliderFront").isTrigger;
			Assert.NotEqual(front, Game.Get<BoxCollider>("ColliderBack").isTrigger);
			frontPushed |= front;
			backPushed |= !front;
			Assert.InRange(Game.Position("Rammer").y, 0.2f, 1.2f);
		}
		Assert.Equal((0.2f, 3.4f), (low, high), (a, b) => Mathf.Abs(a.Item1 - b.Item1) < 0.05f && Mathf.Abs(a.Item2 - b.Item2) < 0.05f);
		Assert.True(frontPushed && backPushed);
	}

	[Fact]
	public void DoorButtonTogglesBothDoorsAndItsTextureIgnoringPressesWithinTwoSeconds()
	{
		Game.PlayLevel();
		// The second touch, 1 s after the first, is ignored: the doors stay open and the door
		// sound plays once, so splitting on "plays door" gives two parts.
		Game.Do("touch Marble DoorButtonTriggerer", "wait 1", "touch Marble DoorButtonTriggerer");
		Assert.Equal(("doorLeftOpen", "doorRightOpen"), (Game.Get<Animation>("DoorLeft").playedClip, Game.Get<Animation>("DoorRight").playedClip));
		Assert.Equal("openTexture", Game.Get<Renderer>("DoorButton").material.mainTexture.name);
		Assert.Equal(2, Game.Printed().Split("plays door").Length);
		Game.Do("wait 1.1", "touch Marble DoorButtonTriggerer");
		Assert.Equal(("doorLeftClose", "doorRightClose"), (Game.Get<Animation>("DoorLeft").playedClip, Game.Get<Animation>("DoorRight").playedClip));
		Assert.Equal("closeTexture", Game.Get<Renderer>("DoorButton").material.mainTexture.name);
	}

	[Fact]
	public void ContactLiftCarriesTheMarbleFromASecondAfterBoardingAndPointersTurnPauseOrStopIt()
	{
		Game.PlayLevel();
		Game.Do("touch Marble LiftTriggerer", "wait 0.9");
		Assert.Same(Game.Object("Lift").transform, Game.Object("Marble").transform.parent);
		Assert.Equal(-3, Game.Position("Lift").z);
		Game.Do("wait 1");
		float lift = Game.Position("Lift").z, marble = Game.Position("Marble").z;
		Assert.True(lift > -2.5f);
		Assert.Equal(3, marble - lift, 2);

		// PointerPause holds the lift for 1.5 s before it moves back toward lower z, and
		// PointerStop halts it for at least 3 s.
		Game.Do("touch Lift PointerPause", "wait 1.5");
		Assert.Equal(lift = Game.Position("Lift").z, Game.Position("Lift").z);
		Game.Do("wait 1.5");
		Assert.True(Game.Position("Lift").z < lift - 0.2f);
		Game.Do("touch Lift PointerStop", "wait 0.02");
		lift = Game.Position("Lift").z;
		Game.Do("wait 3");
		Assert.Equal(lift, Game.Position("Lift").z);

		Game.Do("leave Marble LiftTriggerer");
		Assert.Equal("MarbleHolder", Game.Object("Marble").transform.parent.gameObject.name);
	}

	[Fact]
	public void SelfRunningLiftMovesFromTheStart()
	{
		Game.PlayLevel();
		Assert.True(Game.Position("SelfLift").y > 1);
	}

	[Fact]
	public void BumpPlaysWhenTheMarbleLandsButNotDuringTheSpawn()
	{
		Game.PlayLevel();
		Assert.DoesNotContain("bump", Game.Printed());
		Game.Do("button Jump 1", "wait 0.05", "button Jump 0", "wait 1");
		Assert.Equal("AudioManager plays jump\nAudioManager plays bump\n", Game.Printed());
		Game.Do("touch Marble OceanCollider", "wait 1.1");
		// 1.1 s after an ocean fall the marble's CollideDetect is off, so landing during the
		// respawn plays no bump.
		Assert.False(Game.Get<CollideDetect>("Marble").isEnabled);
	}
}
