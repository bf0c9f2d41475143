using UnityEngine;
using System.Collections;

// The Game scene's script: holds and shows the score and the tilt, and starts play once the table is ready.
[System.Serializable]
public class GUIGame : MonoBehaviour
{
	public static long currentScore;

	public static bool isTilt;

	public GameObject ball;

	public virtual IEnumerator Start()
	{
		// A new game is asked for by the New Game tab, or needed when no ball is left.
		if (GUISettingss.startNewGame || GUISettingss.ballsAvailable <= 0)
		{
			currentScore = 0;
			isTilt = false;
			GUISettingss.ballsAvailable = GUISettingss.maxBalls;
			GUISettingss.startNewGame = false;
		}
		GUISettingss.activeBall = ball;
		GUISettingss.numActiveBalls = 1;
		// The pipes draw their saved shape only while play is stopped.
		yield return new WaitForSeconds(1);
		GUISettingss.isCameraReady = true;
		GUISettingss.isPlayStarted = true;
	}

	// The score and, while tilted, the tilt notice, below the tabs.
	public virtual void OnGUI()
	{
		GUI.Label(new Rect(Screen.width / 2 - 240, 60, 240, 30), LanguageManager.GetText("Score") + ": " + currentScore);
		if (isTilt) GUI.Label(new Rect(Screen.width / 2, 60, 240, 30), LanguageManager.GetText("Tilt"));
	}

	public virtual void OnDestroy()
	{
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
	}
}
