using UnityEngine;

// The touch screen's controls: a shake of the device nudges, the middle button pulls the plunger.
[System.Serializable]
public class TouchControl : MonoBehaviour
{
	public static bool shakedevice;

	public static bool middlebutton;
}
