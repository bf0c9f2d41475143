/*
 * Centres a ball that enters this trigger from below this object's height onto the object's
 * vertical axis, then kicks it upward with an impulse of 8. Only colliders whose object name
 * contains "Ball" are handled.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PipeVortex : MonoBehaviour
{
	private Transform myTransform;

	private Rigidbody theBall;

	private float expulsionForce;

	public PipeVortex()
	{
		expulsionForce  = 8;
	}

	public virtual void Start()
	{
		myTransform  = transform;
	}

	public virtual void OnTriggerEnter( Collider other  )
	{
		if (other.gameObject.name.Contains("Ball"))
		{
			// A ball at or above this object's height is ignored, so only one coming from below is
			// centred and launched.
			if (!(other.transform.position.y >= myTransform.position.y))
			{
				theBall  = other.GetComponent( typeof(Rigidbody) ) as Rigidbody;
				theBall.isKinematic  = true;
				// Parenting makes localPosition relative to this object, so zeroing x and z puts
				// the ball on its axis. Being kinematic keeps physics from moving it meanwhile.
				theBall.transform.parent  = myTransform;
				Vector3 ballPos  = theBall.transform.localPosition;
				ballPos.x  = 0;
				theBall.transform.localPosition  = ballPos;
				ballPos  = theBall.transform.localPosition;
				ballPos.z  = 0;
				theBall.transform.localPosition  = ballPos;
				theBall.transform.parent  = null;
				theBall.isKinematic  = false;
				theBall.AddForce( Vector3.up * expulsionForce, ForceMode.Impulse );
				print("ahi va!");
			}
		}
	}

}
