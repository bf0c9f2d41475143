/*
 * Catches a free ball that touches this object, awards 250 points, and slides it at 0.5 units per
 * second toward a centre 0.55 above the local origin before firing it along the grandparent's
 * forward axis. state 0 waits for a ball, 1 moves the captured ball, and 2 is a 0.5 second
 * cool-down before another capture. The two rollers spin in opposite directions at 300 degrees per
 * second while play runs.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Saucer1Control")]
public class RollerControl : MonoBehaviour
{
	public Transform roller1;

	public Transform roller2;

	private Transform myTransform;

	private float expulsionForce;

	private Rigidbody theBall;

	private int state;

	private float rotSpeed;

	private bool isBallIn;

	private Vector3 centerVect;

	private Vector3 vectDir;

	private float movSpeed;

	private float timer;

	private float offsetTime;

	private float timeLimit;

	private Transform myParent;

	private long myScore;

	public RollerControl()
	{
		expulsionForce  = 700f;
		rotSpeed  = 300f;
		movSpeed  = 0.5f;
		timeLimit  = 0.5f;
		myScore  = 250L;
	}

	public virtual void Start()
	{
		myTransform  = transform;
		// The launch direction comes from the grandparent, so this object needs a parent that
		// itself has a parent.
		myParent  = myTransform.parent.parent;
		centerVect  = new Vector3( 0, 0.55f, 0 );
	}

	public virtual void Update()
	{
		if (!GUISettingss.isPlayStarted)
			return;
		
		roller1.Rotate(Vector3.right * Time.deltaTime * rotSpeed);
		roller2.Rotate(- Vector3.right * Time.deltaTime * rotSpeed);
		if (state == 1)
		{
			theBall.transform.localPosition  = theBall.transform.localPosition + vectDir.normalized * Time.deltaTime * movSpeed;
			// Within 0.15 of the centre, the ball is snapped there, unparented, returned to
			// physics and launched with 700.
			if (Vector3.Distance( theBall.transform.localPosition, centerVect ) < 0.15f)
			{
				theBall.transform.localPosition  = centerVect;
				theBall.transform.parent  = null;
				theBall.isKinematic  = false;
				theBall.AddForce( myParent.forward * expulsionForce, ForceMode.Impulse );
				state  = 2;
				offsetTime  = Time.time;
				isBallIn  = false;
			}
		}
		else
		{
			if (state == 2)
			{
				timer  = Time.time - offsetTime;
				// Elapsed time is taken modulo 60. Since this runs every frame, the cool-down ends
				// just past 0.5 seconds.
				if (timer % 60 > timeLimit)
				{
					state  = 0;
				}
			}
		}
	}

	public virtual void OnCollisionEnter( Collision collisionInfo  )
	{
		if (!isBallIn && collisionInfo.gameObject.name.Contains("Ball") && state == 0)
		{
			// A ball already parented to another object is not captured.
			if (collisionInfo.transform.parent == null)
			{
				isBallIn  = true;
				theBall  = collisionInfo.rigidbody;
				theBall.isKinematic  = true;
				GUIGame.currentScore = GUIGame.currentScore + myScore;
				theBall.transform.parent  = myTransform;
				// The direction is fixed once, after reparenting, so it is in this object's local
				// space like localPosition.
				vectDir  = centerVect - theBall.transform.localPosition;
				state  = 1;
			}
		}
	}

}
