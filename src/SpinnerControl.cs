/*
 * Holds a physics-driven spinner at its starting pose and kinematic while play is stopped, lets
 * physics move it once play starts, and adds 250 points on each ball contact.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/SpinnerControl")]
public class SpinnerControl : MonoBehaviour
{
	private long myScore;

	private Rigidbody myRigidbody;

	private Transform myTransform;

	private Quaternion origRot;

	private Vector3 origPos;

	public SpinnerControl()
	{
		myScore  = 250L;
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
			// Restoring the saved local pose every stopped frame undoes any motion left from the
			// previous round.
			myRigidbody.isKinematic  = true;
			myTransform.localRotation  = origRot;
			myTransform.localPosition  = origPos;
		}
		else
		{
			if (myRigidbody.isKinematic)
			{
				myRigidbody.isKinematic  = false;
			}
		}
	}

	public virtual void OnCollisionEnter( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			GUIGame.currentScore = GUIGame.currentScore + myScore;
		}
	}

}
