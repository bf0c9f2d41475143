/*
 * Runs a spring-loaded saucer that holds a ball for a while and then pops it up. It can also
 * release a spare ball that starts as its own child named "Ball". While play is stopped, the body
 * is kinematic and any spare ball is put back at its start with BallControl disabled. During play,
 * state 0 pulls the body down with springForce, state 1 waits timeLimit * 3 = 12 seconds, and
 * state 2 pushes the body up for one second before returning to 0. A ball resting on an idle
 * saucer starts state 1, scores 230, and calls LaunchBall on the linked child saucer, which frees
 * that child's spare ball.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Saucer2Control")]
public class Saucer2Control : MonoBehaviour
{
	public Saucer2Control child;

	public AudioClip enterSound;

	public AudioClip exitSound;

	private Rigidbody myRigidbody;

	private float springForce;

	private float timer;

	private float offsetTime;

	private float timeLimit;

	private Rigidbody theBall;

	private int state;

	private Rigidbody myBall;
	
	private Vector3 origPos;

	private bool hasLaunched;

	private bool isInGame;

	private AudioSource myAudio;

	private long myScore;

	private int i;

	private bool isIn;

	public Saucer2Control()
	{
		springForce  = 20;
		timeLimit  = 4;
		myScore  = 230L;
	}

	public virtual void Start()
	{
		myAudio  = GetComponent( typeof(AudioSource) ) as AudioSource;
		myRigidbody  = GetComponent( typeof(Rigidbody) ) as Rigidbody;
		hasLaunched  = true;
		// Only the scene named "Game" uses GameCamera when the camera retargets; other scenes use
		// EditorCamera.
		isInGame  = Application.loadedLevelName == "Game";
		if (transform.Find( "Ball" ))
		{
			GameObject[] allBalls  = GameObject.FindGameObjectsWithTag( "SupBall" );
			// If more "SupBall"-tagged objects exist than the allowed maximum, the spare is
			// destroyed and hasLaunched stays true, so LaunchBall then does nothing.
			if (allBalls.Length > GUISettingss.maxNumOfBalls)
			{
				Destroy( transform.Find( "Ball" ).gameObject );
			}
			else
			{
				myBall  = transform.Find( "Ball" ).GetComponent( typeof(Rigidbody) ) as Rigidbody;
				myBall.isKinematic  = true;
				(myBall.gameObject.GetComponent( typeof(BallControl) ) as BallControl).enabled  = false;
				origPos  = myBall.transform.localPosition;
				hasLaunched  = false;
			}
		}
	}

	public virtual void Update()
	{
		if (!GUISettingss.isPlayStarted)
		{
			myRigidbody.isKinematic  = true;
			if (myBall)
			{
				state  = 0;
				myBall.transform.parent  = myRigidbody.transform;
				myBall.isKinematic  = true;
				myBall.transform.localPosition  = origPos;
				(myBall.gameObject.GetComponent( typeof(BallControl) ) as BallControl).imActive  = true;
				(myBall.gameObject.GetComponent( typeof(BallControl) ) as BallControl).enabled  = false;
				hasLaunched  = false;
			}
		}
		else
		{
			if (myRigidbody.isKinematic)
			{
				myRigidbody.isKinematic  = false;
			}
			if (state == 0)
			{
				myRigidbody.AddForce( Vector3.up * - springForce );
			}
			else
			{
				if (state == 1)
				{
					timer  = Time.time - offsetTime;
					// Elapsed time since capture is taken modulo 60, so the release comes just
					// past 12 seconds.
					if (timer % 60 > timeLimit * 3)
					{
						state  = 2;
						myAudio.PlayOneShot( exitSound, GUISettingss.volumeFX );
						offsetTime  = Time.time;
						// Only a ball still within 0.5 units of the body is kicked up with 20 * 5
						// = 100, unparented and given back its BallControl.
						if (theBall && Vector3.Distance( myRigidbody.position, theBall.position ) < 0.5f)
						{
							theBall.AddForce( Vector3.up * springForce * 5, ForceMode.Impulse );
							theBall.transform.parent  = null;
							if (!(theBall.gameObject.GetComponent( typeof(BallControl) ) as BallControl).enabled)
							{
								(theBall.gameObject.GetComponent( typeof(BallControl) ) as BallControl).enabled  = true;
							}
						}
					}
				}
				else
				{
					if (state == 2)
					{
						timer  = Time.time - offsetTime;
						myRigidbody.AddForce( Vector3.up * springForce );
						// State 2 uses no modulo and ends once more than one second has passed.
						if (timer > 1)
						{
							state  = 0;
						}
					}
				}
			}
		}
	}

	public virtual void OnCollisionStay( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			if (hasLaunched)
			{
				// Balls count only above world y 0 and only while hasLaunched is true, so a saucer
				// still holding its own spare ignores incoming balls.
				if (collisionInfo.transform.position.y > 0)
				{
					if (state == 0)
					{
						state  = 1;
						myAudio.PlayOneShot( enterSound, GUISettingss.volumeFX );
						offsetTime  = Time.time;
						theBall  = collisionInfo.rigidbody;
						// With a single ball in play, the camera is retargeted to follow this
						// saucer.
						if (GUISettingss.numActiveBalls == 1)
						{
							if (!isInGame)
							{
								(Camera.main.GetComponent( typeof(EditorCamera) ) as EditorCamera).ChangeTarget( transform );
							}
							else
							{
								(Camera.main.GetComponent( typeof(GameCamera) ) as GameCamera).ChangeTarget( transform );
							}
						}
						GUIGame.currentScore = GUIGame.currentScore + myScore;
						if (child)
						{
							child.LaunchBall();
						}
					}
				}
			}
		}
	}

	public virtual void LaunchBall()
	{
		if (!hasLaunched)
		{
			hasLaunched  = true;
			GUISettingss.numActiveBalls++;
			state  = 1;
			offsetTime  = Time.time;
			// The spare stays parented here. State 1 then holds it 12 seconds before Update
			// releases it like a caught ball.
			myBall.isKinematic  = false;
			theBall  = myBall;
		}
	}

}
