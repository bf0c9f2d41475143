/*
 * Spins the object about world y at 100 degrees per second while play runs, and captures a ball
 * that lands on it. A captured ball is parented, made kinematic, set to world height 1, and scores
 * 250. In state 1 the ball's local x and z each shrink by 1 unit per second until both are under
 * 0.1. The ball is then centred at local height 2, released and given an upward impulse of 35 * 10
 * = 350. State 2 is a brief cool-down before state 0 accepts another ball. A ball touching it in
 * state 0 while parented elsewhere is instead knocked sideways in a random direction.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Saucer1Control")]
public class Saucer1Control : MonoBehaviour
{
	private Transform myTransform;

	private float rotSpeed;

	private int state;

	private Rigidbody theBall;

	private float shortenSpeed;

	private float expellingForce;

	private float timer;

	private float offsetTime;

	private float timeLimit;

	private Vector2 randomVect;

	private long myScore;

	private int i;

	private bool isIn;

	public Saucer1Control()
	{
		rotSpeed  = 100;
		shortenSpeed  = 1;
		expellingForce  = 35;
		timeLimit  = 0.125f;
		myScore  = 250L;
	}

	public virtual void Start()
	{
		myTransform  = transform;
	}

	public virtual void Update()
	{
		if (!GUISettingss.isPlayStarted)
			return;
		
		// The y angle is read back from the current rotation and advanced by rotSpeed * deltaTime
		// each frame.
		float newAngle  = myTransform.rotation.eulerAngles.y + Time.deltaTime * rotSpeed;
		Quaternion newRot  = myTransform.rotation;
		Vector3 newAngles  = newRot.eulerAngles;
		newAngles.y  = newAngle;
		newRot.eulerAngles  = newAngles;
		myTransform.rotation  = newRot;
		if (state == 1)
		{
			Vector3 ballPos  = theBall.transform.localPosition;
			ballPos.x  = theBall.transform.localPosition.x - Time.deltaTime * shortenSpeed;
			theBall.transform.localPosition  = ballPos;
			ballPos  = theBall.transform.localPosition;
			ballPos.z  = theBall.transform.localPosition.z - Time.deltaTime * shortenSpeed;
			theBall.transform.localPosition  = ballPos;
			// Neither axis has a floor, so one that passes under 0.1 first keeps decreasing until
			// the other also passes under 0.1.
			if (theBall.transform.localPosition.z < 0.1f)
			{
				if (theBall.transform.localPosition.x < 0.1f && theBall.isKinematic)
				{
					ballPos  = theBall.transform.localPosition;
					ballPos.x  = 0;
					theBall.transform.localPosition  = ballPos;
					ballPos  = theBall.transform.localPosition;
					ballPos.z  = 0;
					theBall.transform.localPosition  = ballPos;
					ballPos  = theBall.transform.localPosition;
					ballPos.y  = 2;
					theBall.transform.localPosition  = ballPos;
					state  = 2;
					theBall.transform.parent  = null;
					theBall.isKinematic  = false;
					theBall.AddForce( Vector3.up * expellingForce * 10, ForceMode.Impulse );
					offsetTime  = Time.time;
				}
			}
		}
		else
		{
			if (state == 2)
			{
				timer  = Time.time - offsetTime;
				// With timeLimit 0.125, the cool-down ends once 0.0625 seconds have elapsed.
				if (timer % 60 > timeLimit * 0.5f)
				{
					state  = 0;
				}
			}
		}
	}

	public virtual void OnCollisionEnter( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			if (state == 0)
			{
				if (collisionInfo.transform.parent == null)
				{
					theBall  = collisionInfo.rigidbody;
					theBall.isKinematic  = true;
					theBall.transform.parent  = myTransform;
					int newY  = 1;
					Vector3 ballPos  = theBall.transform.position;
					// World height is set after parenting, so the local offset follows from it
					// whatever the saucer's own height.
					ballPos.y  = newY;
					theBall.transform.position  = ballPos;
					state  = 1;
					GUIGame.currentScore = GUIGame.currentScore + myScore;
				}
				else
				{
					// insideUnitCircle gives an x,z direction of length up to 1, so the knock
					// ranges from 0 to 35.
					randomVect  = UnityEngine.Random.insideUnitCircle;
					state  = 2;
					offsetTime  = Time.time;
					collisionInfo.rigidbody.AddForce( new Vector3( randomVect.x, 0, randomVect.y ) * expellingForce, ForceMode.Impulse );
					collisionInfo.transform.parent  = null;
				}
			}
		}
	}

}
