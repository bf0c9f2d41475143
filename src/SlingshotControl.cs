/*
 * Kicks a ball away from the slingshot on contact and animates its band. In state 0, a ball
 * contact pushes the ball opposite the contact normal, flattened to the horizontal and turned by a
 * random angle up to 50 degrees either way, with an impulse of 60. The same contact scores 150 and
 * plays a sound at a random pitch. The "SubObstacle" child then grows to scale 1.1 in state 1,
 * plays a second sound, and shrinks back to 1 in state 2 before contacts are accepted again.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/SlingshotControl")]
public class SlingshotControl : MonoBehaviour
{
	public AudioClip mySound;

	public AudioClip secondSound;

	private float expulsionForce;

	private Vector3 expulsionVector;

	private float maxAngle;

	private Transform myBand;

	private float movingSpeed;

	private int state;

	private AudioSource myAudio;

	private long myScore;

	public SlingshotControl()
	{
		expulsionForce  = 60;
		maxAngle  = 50f;
		movingSpeed  = 0.5f;
		myScore  = 150L;
	}

	public virtual void Start()
	{
		myAudio  = GetComponent( typeof(AudioSource) ) as AudioSource;
		myBand  = transform.Find( "SubObstacle" );
	}

	public virtual void Update()
	{
		if (state == 1)
		{
			// Scale changes by 0.5 per second, so growing from 1 to 1.1 takes about 0.2 seconds,
			// and shrinking back takes the same.
			myBand.localScale  = myBand.localScale + Vector3.one * Time.deltaTime * movingSpeed;
			if (myBand.localScale.x > 1.1f)
			{
				myBand.localScale  = Vector3.one * 1.1f;
				state  = 2;
				myAudio.PlayOneShot( secondSound, GUISettingss.volumeFX );
			}
		}
		else
		{
			if (state == 2)
			{
				myBand.localScale  = myBand.localScale - Vector3.one * Time.deltaTime * movingSpeed;
				if (myBand.localScale.x < 1)
				{
					myBand.localScale  = Vector3.one;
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
				expulsionVector  = - collisionInfo.contacts[ 0 ].normal;
				expulsionVector.y  = 0;
				expulsionVector  = RotateVector( expulsionVector, UnityEngine.Random.Range( - maxAngle, maxAngle ) );
				collisionInfo.rigidbody.AddForce( expulsionVector.normalized * expulsionForce, ForceMode.Impulse );
				state  = 1;
				GUIGame.currentScore = GUIGame.currentScore + myScore;
				myAudio.pitch  = UnityEngine.Random.Range( 0.85f, 1.15f );
				myAudio.PlayOneShot( mySound, GUISettingss.volumeFX );
			}
		}
	}

	public virtual Vector3 RotateVector( Vector3 vect, float angle  )
	{
		// Rotates about y by angle degrees and drops y. For example, (1, 0, 0) at 90 gives (0, 0,
		// -1).
		return new Vector3( vect.x * Mathf.Cos( Mathf.Deg2Rad * angle ) + vect.z * Mathf.Sin( Mathf.Deg2Rad * angle ), 0, - vect.x * Mathf.Sin( Mathf.Deg2Rad * angle ) + vect.z * Mathf.Cos( Mathf.Deg2Rad * angle ) );
	}

}
