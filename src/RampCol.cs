/*
 * Adds 150 to the game score each time an object whose name contains "Ball" enters this trigger.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/RampCol")]
public class RampCol : MonoBehaviour
{
	private long myScore;

	public RampCol()
	{
		myScore = 150L;
	}

	public virtual void OnTriggerEnter( Collider collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			GUIGame.currentScore = GUIGame.currentScore + myScore;
		}
	}

}
