/*
 * Runs a seesaw body that physics drives during play, and resets it to its starting pose as
 * kinematic whenever play stops. Stage 0 applies a unit impulse torque about the negative local
 * right axis each frame. Stage 1, while a ball touches it, keeps the ball moving. Stage 2 waits 6
 * seconds after the ball leaves before returning to stage 0. Each ball contact adds 400 points.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/SesawControl")]
public class SesawControl : MonoBehaviour
{
	private Rigidbody myRigidbody;

	private Rigidbody theBall;

	private Transform myTransform;

	private Quaternion origRot;

	private Vector3 origPos;

	private int stage;

	private float retSpeed;

	private Quaternion rigidRot;

	private float offsetTime;

	private float ballSP;

	private long myScore;

	public SesawControl()
	{
		retSpeed  = 2;
		myScore  = 400L;
	}

	public virtual void Start()
	{
		myRigidbody  = GetComponent( typeof(Rigidbody) ) as Rigidbody;
		myRigidbody.isKinematic  = true;
		myTransform  = transform;
		origRot  = myTransform.localRotation;
		origPos  = myTransform.localPosition;
	}

	public virtual void Update()
	{
		if (!GUISettingss.isPlayStarted)
		{
			myRigidbody.isKinematic  = true;
			myTransform.localRotation  = origRot;
			myTransform.localPosition  = origPos;
			stage  = 0;
		}
		else
		{
			if (myRigidbody.isKinematic)
			{
				rigidRot  = myRigidbody.rotation;
				myRigidbody.isKinematic  = false;
			}
			if (stage == 0)
			{
				myRigidbody.AddTorque( - myTransform.right, ForceMode.Impulse );
			}
			if (stage == 1)
			{
				// ballSP sums linear and angular speed. When it is under 2, linear velocity is
				// rescaled to length 2, so (0.5, 0, 0) becomes (2, 0, 0).
				ballSP  = theBall.velocity.magnitude + theBall.angularVelocity.magnitude;
				if (ballSP < 2)
				{
					theBall.velocity  = theBall.velocity.normalized * 2;
				}
			}
			if (stage == 2)
			{
				// Elapsed time since the ball left is taken modulo 60, so the wait ends just past
				// 6 seconds.
				if ((Time.time - offsetTime) % 60 > 6)
				{
					stage  = 0;
				}
			}
		}
	}

	public virtual void OnCollisionEnter( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			stage  = 1;
			theBall  = collisionInfo.rigidbody;
			GUIGame.currentScore = GUIGame.currentScore + myScore;
		}
	}

	public virtual void OnCollisionExit( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			stage  = 2;
			offsetTime  = Time.time;
		}
	}

}
