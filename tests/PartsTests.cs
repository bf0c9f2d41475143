/*
 * Exercises the Game scene's table parts through the host. StartPlay loads Game, runs frames until
 * play has started and keeps the ball. Hit optionally moves the ball and has the host deliver its
 * contact with a named part. The checks read GUIGame.currentScore, the ball's Rigidbody and
 * parent, part transforms and the sounds the host recorded. Wait turns seconds into frames at 60
 * per second, the stub's default deltaTime, so timings are checked to within a frame or two. Hit,
 * Body and HeldFor need ball set, by StartPlay or by Find("Ball"), first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
	/// <summary>
	/// Null until StartPlay or a test sets it.
	/// </summary>
	GameObject ball;

	// Plays the Game scene until GUIGame has started play.
	void StartPlay()
	{
		Host.Load("Game");
		Until(() => GUISettingss.isPlayStarted);
		ball = Find("Ball");
	}

	// The ball, put at a point if one is given, touches the part as the host delivers it.
	void Hit(string part, Vector3? at = null, float speed = 5)
	{
		if (at != null) ball.transform.position = at.Value;
		Host.Hit(ball, Find(part), speed);
	}

	Rigidbody Body { get { return ball.GetComponent<Rigidbody>(); } }

	/// <summary>
	/// Counts every sound recorded since the test began, matched by source object name and clip
	/// name.
	/// </summary>
	static int Played(string source, string clip) { return Host.Sounds.Count(s => s.source == source && s.clip == clip); }

	/// <summary>
	/// The cast truncates, so any fraction of a frame is dropped.
	/// </summary>
	static void Wait(float seconds) { Host.Frames((int)(seconds * 60)); }

	// The part holds the ball (kinematic, its child) until about that many seconds after the catch, then lets it go.
	void HeldFor(string part, float seconds)
	{
		Assert.True(Body.isKinematic);
		Wait(seconds - 0.1f);
		Assert.Equal(part, ball.transform.parent.name);
		Wait(0.2f);
		Assert.Null(ball.transform.parent);
	}

	/// <summary>
	/// Before play starts the spinner stays kinematic and a turn of 40 degrees is undone within a
	/// frame. Once play starts it is freed, and a contact scores 250, which the next frame shows in
	/// the score label.
	/// </summary>
	[Fact]
	public void SpinnerRestsWhileStoppedThenScoresOnContact()
	{
		Host.Load("Game");
		GameObject spinner = Find("Spinner");
		Rigidbody body = spinner.GetComponent<Rigidbody>();
		Host.Frame();
		spinner.transform.localRotation = Quaternion.Euler(new Vector3(0, 40, 0));
		Host.Frame();
		Assert.True(body.isKinematic);
		Assert.Equal(0f, spinner.transform.localRotation.eulerAngles.y, 3);
		Until(() => GUISettingss.isPlayStarted);
		Host.Frame();
		Assert.False(body.isKinematic);
		ball = Find("Ball");
		long before = GUIGame.currentScore;
		Hit("Spinner");
		Assert.Equal(before + 250, GUIGame.currentScore);
		Host.Frame();
		Control("Label", "Score: " + (before + 250));
	}

	/// <summary>
	/// Holding the axis at 1 slides the table to z 0.3 within 9 frames and back to 0 within 30
	/// more. Only one sound plays for the whole hold, so the Y press makes the second.
	/// </summary>
	[Fact]
	public void NudgeSlidesTheTableOnceAPressAndPlaysItsSound()
	{
		StartPlay();
		Transform table = Find("Table").transform;
		Host.SetAxis("Nudge", 1);
		Host.Frames(9);
		Assert.Equal(0.3f, table.position.z, 3);
		Host.Frames(30);
		Assert.Equal(0f, table.position.z, 3);
		Host.SetAxis("Nudge", 0);
		Host.Frame();
		Host.SetButton("Y", true);
		Host.Frame();
		Assert.Equal(2, Played("Table", "clip"));
	}

	// A press of DPU at that time.
	void Nudge(float at)
	{
		Until(() => Time.time >= at);
		Host.SetButton("DPU", true);
		Host.Frame();
		Host.SetButton("DPU", false);
		Host.Frame();
	}

	// Every third nudge tilts when the group's second nudge came less than 5 s after the group before ended:
	// 6 s after the start and 5.5 s after 8 do not, 4 s after 14 does.
	[Fact]
	public void TiltComesOnTheThirdNudgeOfAQuickGroupAndStopsNudging()
	{
		StartPlay();
		foreach (float at in new float[] { 2, 6, 8, 10, 13.5f, 14 }) Nudge(at);
		Assert.False(GUIGame.isTilt);
		Assert.DoesNotContain(Host.LastControls, c => c.text == "Tilt");
		Nudge(15);
		Nudge(18);
		Body.velocity = new Vector3(1, 0, 5);
		// The velocity set just before the tilting nudge shows that tilt also stops the ball at
		// (0, 0.6, -19).
		Nudge(19);
		Assert.True(GUIGame.isTilt);
		Control("Label", "Tilt");
		Near(new Vector3(0, 0.6f, -19), ball.transform.position);
		Near(Vector3.zero, Body.velocity);
		Nudge(21);
		// Ten presses in all give nine sounds, so the press after the tilt plays nothing.
		Assert.Equal(9, Played("Table", "clip"));
	}

	[Fact]
	public void TableAndRampTakeTheMaterialsOfTheTableIndex()
	{
		Host.Load("Game");
		Host.Frame();
		Assert.Equal("ramp0 rampGlass0", string.Join(" ", Find("Ramp").GetComponent<Renderer>().materials.Select(m => m.name)));
		GUISettingss.tableIndex = 2;
		Host.Frame();
		Find("Table").SendMessage("ChangeTexture");
		Assert.Equal("ramp2 rampGlass2", string.Join(" ", Find("Ramp").GetComponent<Renderer>().materials.Select(m => m.name)));
		Assert.Equal("table2", Find("Floor").GetComponent<Renderer>().material.name);
	}

	/// <summary>
	/// One second of pull reaches the clamp at -19.09, with the spring at 0.763 scale. Of the two
	/// hits only one sounds, at volume 1. Release fires the touching ball at 23.4 forward, and the
	/// plunger is back at -19 a frame later.
	/// </summary>
	[Fact]
	public void PlungerPullsToItsClampAndFiresTheBallThatTouchedIt()
	{
		StartPlay();
		Transform plunger = Find("Plunger").transform;
		Host.SetAxis("Plunger", 1);
		Wait(1);
		Assert.Equal(-19.09f, plunger.localPosition.z, 4);
		Assert.Equal(0.763f, Find("Spring").transform.localScale.z, 3);
		Hit("Plunger", null, 3);
		Hit("Plunger", null, 6);
		Assert.Equal(1f, Host.Sounds.Single(s => s.clip == "hitSound").volume, 3);
		Host.SetAxis("Plunger", 0);
		Host.Frame();
		Assert.Equal(1, Played("Plunger", "releaseSound"));
		Near(new Vector3(0, 0, 23.4f), Body.velocity);
		Host.Frame();
		Assert.Equal(-19f, plunger.localPosition.z, 4);
		Host.SetButton("DPD", true);
		Host.Frame();
		Assert.Equal(2, Played("Plunger", "compressSound"));
	}

	// A hit pushes the ball away within 50 degrees; until the band is back, a second hit is ignored.
	[Fact]
	public void SlingshotKicksScoresAndIgnoresHitsUntilItsBandIsBack()
	{
		StartPlay();
		Vector3 at = new Vector3(-3, 0.6f, -11);
		Hit("Slingshot", at);
		// This second hit comes before the band is back, so only one 150 is scored.
		Hit("Slingshot", at);
		Assert.Equal(150, GUIGame.currentScore);
		Assert.Equal(60f, Body.velocity.magnitude, 3);
		// The dot product of two unit vectors is the cosine of their angle, and cos 50° is about
		// 0.643.
		Assert.True(Vector3.Dot(Body.velocity.normalized, Vector3.forward) > Mathf.Cos(50 * Mathf.PI / 180) - 0.001f);
		// secondSound has played by 0.3 s. By 0.5 s the slingshot scores again, reaching 300 with
		// a second mySound.
		Wait(0.3f);
		Assert.Equal(1, Played("Slingshot", "secondSound"));
		Wait(0.2f);
		Hit("Slingshot", at);
		Assert.Equal(300, GUIGame.currentScore);
		Assert.Equal(2, Played("Slingshot", "mySound"));
	}

	[Fact]
	public void RampColScoresEachEntryAndTheVortexLiftsABallFromBelow()
	{
		StartPlay();
		// Each entry scores 150. The Vortex ignores a ball at y 1.5. A ball at y 0.6 is moved to
		// (0, 0.6, 14) and sent up at 8, with no score.
		Hit("RampCol");
		Hit("RampCol");
		Assert.Equal(300, GUIGame.currentScore);
		Hit("Vortex", new Vector3(0.5f, 1.5f, 14.5f));
		Near(new Vector3(0.5f, 1.5f, 14.5f), ball.transform.position);
		Hit("Vortex", new Vector3(0.5f, 0.6f, 14.5f));
		Near(new Vector3(0, 0.6f, 14), ball.transform.position);
		Near(new Vector3(0, 8, 0), Body.velocity);
		Assert.Equal(300, GUIGame.currentScore);
	}

	[Fact]
	public void SeesawScoresKeepsTheRidingBallMovingAndRestsAfterItLeaves()
	{
		StartPlay();
		Rigidbody seesaw = Find("Seesaw").GetComponent<Rigidbody>();
		// A riding ball moving at 0.5 along x is pushed to 2 after a frame. Once the ball leaves,
		// the spin holds for 5.5 s and has changed by 6.5 s.
		Body.velocity = new Vector3(0.5f, 0, 0);
		Hit("Seesaw");
		Host.Frame();
		Assert.Equal(400, GUIGame.currentScore);
		Near(new Vector3(2, 0, 0), Body.velocity);
		Vector3 spin = seesaw.angularVelocity;
		Find("Seesaw").SendMessage("OnCollisionExit", new Collision(ball, Vector3.zero));
		Wait(5.5f);
		Assert.Equal(spin, seesaw.angularVelocity);
		Wait(1);
		Assert.NotEqual(spin, seesaw.angularVelocity);
	}

	[Fact]
	public void RollerDrawsTheBallToItsCentreAndLaunchesIt()
	{
		StartPlay();
		// Scores 250, holds the ball 1.2 s, then releases it at (-4, 1.05, 0) at 700 forward.
		Hit("Roller", new Vector3(-4, 0.5f, -0.5f));
		Assert.Equal(250, GUIGame.currentScore);
		HeldFor("Roller", 1.2f);
		Near(new Vector3(-4, 1.05f, 0), ball.transform.position);
		Near(new Vector3(0, 0, 700), Body.velocity);
	}

	[Fact]
	public void Saucer1CarriesTheBallThenThrowsItUp()
	{
		StartPlay();
		// The catch scores 250 and lifts the ball to y 1. After 0.4 s it is thrown up at 350 from
		// (0, 2.5, 5).
		Hit("Saucer1", new Vector3(0.5f, 0.6f, 5.5f));
		Assert.Equal(250, GUIGame.currentScore);
		Assert.Equal(1f, ball.transform.position.y, 3);
		HeldFor("Saucer1", 0.4f);
		Near(new Vector3(0, 2.5f, 5), ball.transform.position);
		Near(new Vector3(0, 350, 0), Body.velocity);
	}

	// Its catch launches the child saucer's ball; both are thrown up after 12 s.
	[Fact]
	public void Saucer2CatchesEjectsAfter12SecondsAndLaunchesItsChildsBall()
	{
		StartPlay();
		// The catch scores 230 and turns the main camera toward Saucer2. The child saucer's ball
		// then counts as a second active ball.
		Hit("Saucer2", new Vector3(-2, 0.6f, 8));
		Host.Frame();
		Assert.Equal(230, GUIGame.currentScore);
		Assert.Equal(1, Played("Saucer2", "enterSound"));
		Transform camera = Camera.main.transform;
		Near((Find("Saucer2").transform.position - camera.position).normalized, camera.forward);
		Assert.Equal(2, GUISettingss.numActiveBalls);
		Rigidbody second = Find("ChildSaucer").transform.Find("Ball").GetComponent<Rigidbody>();
		Wait(11.9f);
		Assert.Equal(0, Played("Saucer2", "exitSound"));
		Wait(0.2f);
		Assert.Equal(1, Played("Saucer2", "exitSound"));
		Assert.Equal(1, Played("ChildSaucer", "exitSound"));
		Near(new Vector3(0, 100, 0), Body.velocity);
		Near(new Vector3(0, 100, 0), second.velocity);
		Assert.Null(second.transform.parent);
		Assert.True(second.GetComponent<BallControl>().enabled);
	}

	[Fact]
	public void WhirlwindHoldsWithItsSoundThenFlingsAfter8Seconds()
	{
		StartPlay();
		// A second contact while the ball is held adds no score. On release the ball sits at y
		// 0.52 and moves at 90 straight out from the centre, flat. The sound plays on until at
		// most 0.6 s later and was started once.
		Hit("Whirlwind", new Vector3(-2, 0.6f, 12));
		Host.Frame();
		Hit("Whirlwind");
		Assert.Equal(250, GUIGame.currentScore);
		HeldFor("Whirlwind", 8);
		Assert.Equal(0.52f, ball.transform.position.y, 3);
		Vector3 away = ball.transform.position - Find("Whirlwind").transform.position;
		away.y = 0;
		Near(away.normalized * 90, Body.velocity);
		Assert.True(Find("Whirlwind").GetComponent<AudioSource>().isPlaying);
		Wait(0.6f);
		Assert.Equal("Ball", ball.name);
		Assert.False(Find("Whirlwind").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, Played("Whirlwind", "clip"));
	}

	[Fact]
	public void LetterLightsAndTurnsOnceOnHover()
	{
		Host.Load("Game");
		Host.Frame();
		GameObject letter = Find("Letter");
		Material material = letter.GetComponent<Renderer>().material;
		// 89 frames turn the letter to 180 degrees at full red, and 150 more bring it back to face
		// forward. Three seconds after the mouse leaves, red is back at 0.5.
		letter.SendMessage("OnMouseEnter");
		Host.Frames(89);
		Assert.Equal(180f, letter.transform.localRotation.eulerAngles.y, 1);
		Assert.True(material.color.r > 0.99f);
		Host.Frames(150);
		Near(Vector3.forward, letter.transform.forward);
		letter.SendMessage("OnMouseExit");
		Wait(3);
		Assert.Equal(0.5f, material.color.r, 3);
	}

	// The ball sounds the wall only on an impact above 4, at (impact - 4) * 0.5 of volumeFX.
	[Fact]
	public void TheBallSoundsTheWallOnAHardHitOnly()
	{
		StartPlay();
		GUISettingss.volumeFX = 0.8f;
		// An impact of 4 is not above 4, so it is silent. An impact of 7 gives (7 - 4) * 0.5 =
		// 1.5, times volumeFX 0.8, which is 1.2.
		Hit("Wall", new Vector3(5.5f, 0.5f, 0), 4);
		Assert.Equal(0, Played("Wall", "mySound"));
		Hit("Wall", null, 7);
		Sound sound = Host.Sounds.Single();
		Assert.Equal("Wall", sound.source);
		Assert.Equal(1.2f, sound.volume, 3);
		Assert.InRange(sound.pitch, 0.7f, 1.4f);
	}

	// Saucer1 frees a ball held elsewhere without scoring, the roller leaves it; both take it once it is free.
	[Fact]
	public void ABallHeldElsewhereIsKickedLooseNotCaught()
	{
		StartPlay();
		Hit("Whirlwind", new Vector3(-2, 0.6f, 12));
		// The roller leaves a ball held by the Whirlwind. Saucer1 frees it without scoring, so 250
		// is the Whirlwind's score alone, and the roller then takes the free ball for another 250.
		Hit("Roller");
		Hit("Saucer1");
		Assert.Equal(250, GUIGame.currentScore);
		Assert.Null(ball.transform.parent);
		Hit("Roller");
		Assert.Equal(500, GUIGame.currentScore);
		Assert.Equal("Roller", ball.transform.parent.name);
	}

	// Stopping play puts the launched child ball back in its saucer and the seesaw back in its pose.
	[Fact]
	public void StoppingPlayPutsHeldBallsAndPartsBack()
	{
		StartPlay();
		Hit("Saucer2", new Vector3(-2, 0.6f, 8));
		Transform seesaw = Find("Seesaw").transform;
		seesaw.localRotation = Quaternion.Euler(new Vector3(20, 0, 0));
		Rigidbody second = Find("ChildSaucer").transform.Find("Ball").GetComponent<Rigidbody>();
		second.transform.position = new Vector3(2, 3, 9);
		Assert.False(second.isKinematic);
		// One frame after play stops, the launched child ball is kinematic again at (2, 0.8, 8)
		// and the seesaw faces forward. Thirteen seconds of renewed play pass the 12 s ejection,
		// yet the child ball stays put and silent.
		GUISettingss.isPlayStarted = false;
		Host.Frame();
		Assert.True(second.isKinematic);
		Near(new Vector3(2, 0.8f, 8), second.transform.position);
		Near(Vector3.forward, seesaw.forward);
		GUISettingss.isPlayStarted = true;
		Wait(13);
		Assert.Equal("ChildSaucer", second.transform.parent.name);
		Assert.Equal(0, Played("ChildSaucer", "exitSound"));
	}
}
