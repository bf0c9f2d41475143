using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
	// Plays the Game scene until GUIGame has started play.
	static void StartPlay()
	{
		Host.Load("Game");
		Until(() => GUISettingss.isPlayStarted);
	}

	static Collision Hit(float speed = 5)
	{
		GameObject ball = Find("Ball");
		return new Collision(ball, Vector3.up * speed, new ContactPoint(ball.transform.position, Vector3.up));
	}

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
		long before = GUIGame.currentScore;
		spinner.SendMessage("OnCollisionEnter", Hit());
		Assert.Equal(before + 250, GUIGame.currentScore);
	}
}
