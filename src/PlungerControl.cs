/*
 * Drives the launch plunger from the Plunger axis plus button or touch input, pulling it back
 * while held and firing the stored ball on release. plungeState 0 is idle and 1 is charging. The
 * first frame whose input reaches 1 plays the compress sound and enters state 1. OnCollisionEnter
 * remembers the ball, which gets a forward impulse that grows with how far the plunger was pulled.
 * The spring's z scale follows the plunger each frame, and the plunger snaps back to its starting
 * z on any frame that does not set isButtonPressed.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlungerControl : MonoBehaviour
{
	public Transform theSpring;

	public AudioClip releaseSound;

	public AudioClip compressSound;

	public AudioClip hitSound;

	public AudioSource myAudio;

	private Transform myTransform;

	private float origZ;

	private Rigidbody theBall;

	private bool isButtonPressed;

	private float plungeValue;

	private int plungeState;

	private float plungeForce;

	public virtual void Start()
	{
		myTransform  = transform;
		origZ  = myTransform.localPosition.z;
		plungeForce  = 0;
	}

	public virtual void Update()
	{
		if (!GUISettingss.isPlayStarted)
			return;
		
		isButtonPressed  = false;
		plungeValue  = Input.GetAxis( "Plunger" );
		// Button or touch adds 1 to the axis value, so either source alone reaches the charging
		// threshold of 1.
		if(InputManager.GetButton("DPD", InputType.INSTANT) || InputManager.GetButton("A", InputType.INSTANT) || TouchControl.middlebutton ) plungeValue += 1;
		if (plungeValue >= 1 && plungeState == 0)
		{
			myAudio.pitch  = UnityEngine.Random.Range( 0.9f, 1.1f );
			myAudio.PlayOneShot( compressSound, GUISettingss.volumeFX );
			isButtonPressed  = true;
			plungeState  = 1;
		}
		{
			if (plungeValue >= 1 && plungeState == 1)
			{
				if (!myAudio.isPlaying)
				{
					myAudio.Play();
				}
				isButtonPressed  = true;
				Vector3 plungerPos  = myTransform.localPosition;
				// Pulls back at 0.1 units per second and is clamped at z = -19.09 below.
				plungerPos.z  = myTransform.localPosition.z - 0.1f * Time.deltaTime;
				myTransform.localPosition  = plungerPos;
				if (myTransform.localPosition.z < -19.09f)
				{
					plungerPos  = myTransform.localPosition;
					plungerPos.z  = -19.09f;
					myTransform.localPosition  = plungerPos;
					myAudio.Stop();
				}
				// Force is linear in pull distance. For example, a 0.05 pull gives 0.05 * 260 =
				// 13.
				plungeForce  = ( origZ - myTransform.localPosition.z ) * 260;
			}
			// Release needs input below 0.1, so values between 0.1 and 1 neither add pull nor
			// fire.
			if (plungeValue < 0.1f && plungeState == 1)
			{
				myAudio.Stop();
				myAudio.pitch  = UnityEngine.Random.Range( 0.9f, 1.1f );
				myAudio.PlayOneShot( releaseSound, GUISettingss.volumeFX );
				if (theBall)
				{
					theBall.isKinematic  = false;
					theBall.AddForce( Vector3.forward * plungeForce, ForceMode.Impulse );
					theBall  = null;
				}
				isButtonPressed  = true;
				plungeState  = 0;
				plungeForce  = 0;
			}
			Vector3 springScale  = theSpring.localScale;
			// Scale is linear in plunger z. At the clamp z = -19.09 it is 0.3 * -19.09 + 6.49 ≈
			// 0.763.
			springScale.z  = 0.3f * myTransform.localPosition.z + 6.49f;
			theSpring.localScale  = springScale;
			if (!isButtonPressed)
			{
				Vector3 restPos  = myTransform.localPosition;
				restPos.z  = origZ;
				myTransform.localPosition  = restPos;
			}
		}
	}

	public virtual void OnCollisionEnter( Collision collisionInfo  )
	{
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			// Stored so the next release can push it. The release clears it again.
			theBall  = collisionInfo.rigidbody;
			if (collisionInfo.contacts.Length > 0)
			{
				// This is the approach speed along the contact normal. Only values above 4 sound,
				// at volume (force - 4) * 0.5 times volumeFX, so 5 gives half of volumeFX.
				float collisionForce  = Vector3.Dot( collisionInfo.relativeVelocity, collisionInfo.contacts[ 0 ].normal.normalized );
				
				if (!(collisionForce <= 4))
				{
					myAudio.pitch  = UnityEngine.Random.Range( 0.7f, 1.4f );
					float volume  = GUISettingss.volumeFX * ( ( collisionForce - 4 ) * 0.5f );
					myAudio.PlayOneShot( hitSound, volume );
				}
			}
		}
	}

}
