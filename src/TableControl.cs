/*
 * Handles table nudging and tilt. A nudge input of exactly 1 moves the table along world z to 0.3
 * and back to 0 at 2 units per second. A new nudge is taken only after the input drops below 0.1
 * and the motion has finished. Every third nudge compares stored times, and a span under 5 seconds
 * marks a tilt. On the next frame, the tilt stops the active ball, puts it at (0, 0.6, -19), and
 * in the "Game" scene sets GUIGame.isTilt, which blocks further nudging. ChangeTexture gives each
 * selected child the current table's material.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/TableControl")]
public class TableControl : MonoBehaviour
{
	public GameObject[] selectedChildren;

	public Material[] myTextures;

	private AudioSource myAudio;

	private int i;

	private float nudgeValue;

	private bool isPressed;

	private float movSpeed;

	private Transform myTransform;

	private int state;

	private int tiltCount;

	private float[] times;

	private float minTime;

	private bool isInGame;

	private int numOfballs;

	private bool isTilt;

	public TableControl()
	{
		movSpeed  = 2f;
		minTime  = 5;
	}

	public virtual void Awake()
	{
		GUIGame.isTilt  = false;
	}

	public virtual void Start()
	{
		times  = new float[ 3 ];

		myTransform  = transform;
		myAudio  = GetComponent( typeof(AudioSource) ) as AudioSource;
		myAudio.volume  = GUISettingss.volumeFX;
		isInGame  = Application.loadedLevelName == "Game";
	}

	public virtual void Update()
	{
		// The tilt reset runs on the Update after detection and only while
		// GUISettingss.ballsAvailable is above 0.
		if (isTilt && GUISettingss.ballsAvailable > 0)
		{
			( GUISettingss.activeBall.GetComponent( typeof(Rigidbody) ) as Rigidbody ).velocity  = Vector3.zero;
			( GUISettingss.activeBall.GetComponent( typeof(Rigidbody) ) as Rigidbody ).angularVelocity  = Vector3.zero;
			( GUISettingss.activeBall.GetComponent( typeof(Rigidbody) ) as Rigidbody ).position  = new Vector3( 0, 0.6f, - 19 );
			isTilt  = false;
			if (isInGame)
			{
				GUIGame.isTilt  = true;
			}
		}
		if (!GUISettingss.isCameraReady || GUIGame.isTilt)
		{
			return;
		}
		nudgeValue  = Input.GetAxis( "Nudge" );
		
		if(InputManager.GetButton("DPU", InputType.INSTANT) || InputManager.GetButton("Y", InputType.INSTANT) || TouchControl.shakedevice) nudgeValue += 1;
		
		// Exact equality with 1 means a partial axis value does not nudge, and isPressed makes
		// each press count once.
		if (state == 0 && nudgeValue == 1 && !isPressed)
		{
			state  = 1;
			myAudio.Play();
			isPressed  = true;
			tiltCount++;
			if (tiltCount >= 3)
			{
				tiltCount  = 0;
				// times[0] holds the previous third nudge (0 before any) and times[2] this round's
				// second. If the third nudge comes at 10 s, nudges at 11, 12 and 13 tilt on the
				// one at 13, since 12 - 10 = 2.
				if (!(times[ 2 ] - times[ 0 ] >= minTime))
				{
					isTilt  = true;
					numOfballs  = GUISettingss.numActiveBalls;
				}
			}
			times[ tiltCount ]  = Time.time;
		}
		if (!(nudgeValue >= 0.1f) && isPressed)
		{
			isPressed  = false;
		}
		if (state == 1)
		{
			Vector3 tablePos  = myTransform.position;
			tablePos.z  = myTransform.position.z + Time.deltaTime * movSpeed;
			myTransform.position  = tablePos;
			if (myTransform.position.z > 0.3f)
			{
				tablePos  = myTransform.position;
				tablePos.z  = 0.3f;
				myTransform.position  = tablePos;
				state  = 2;
			}
		}
		else
		{
			if (state == 2)
			{
				Vector3 tablePos  = myTransform.position;
				tablePos.z  = myTransform.position.z - Time.deltaTime * movSpeed;
				myTransform.position  = tablePos;
				if (myTransform.position.z < 0)
				{
					tablePos  = myTransform.position;
					tablePos.z  = 0;
					myTransform.position  = tablePos;
					state  = 0;
				}
			}
		}
	}

	public virtual void ChangeTexture()
	{
		i  = 0;
		// Each selected child needs a Renderer, and myTextures needs an entry at tableIndex.
		for (; i < selectedChildren.Length; i++)
		{
			( selectedChildren[ i ].GetComponent( typeof(Renderer) ) as Renderer ).material  = myTextures[ GUISettingss.tableIndex ];
		}
	}
}
