/*
 * Runs once as the Intro scene starts: it reads the saved preferences, using each field's current
 * value as the default for a missing key, then waits for the language to load before playing the
 * intro clip at the effects volume. It then waits for the server's version text and goes on to the
 * Settings scene whether that request fails or not.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

// The first scene's script: reads the saved prefs back, loads the language, plays the intro sound,
// asks the server for the published version and opens the Settings screen.
[System.Serializable]
public class PlayIntroSound : MonoBehaviour
{
	public static int mayorversion = 1;

	/// <summary>
	/// Starts equal to mayorversion and stays so when the version request fails, since only a reply
	/// without error replaces it.
	/// </summary>
	public static int publmayorversion = mayorversion;

	public static bool mobile;

	public virtual IEnumerator Start()
	{
		mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", GUISettingss.volumeFX);
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", GUISettingss.volumeBG);
		GUISettingss.tableName = PlayerPrefs.GetString("TableName", GUISettingss.tableName);
		GUISettingss.tableType = PlayerPrefs.GetInt("TableType", GUISettingss.tableType);
		// Booleans are kept as 1 or 0; any stored value other than 1 reads as false.
		GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", GUISettingss.relaxMode ? 1 : 0) == 1;
		GUISettingss.fastRender = PlayerPrefs.GetInt("FasterRender", GUISettingss.fastRender ? 1 : 0) == 1;
		GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", GUISettingss.showInstructions ? 1 : 0) == 1;
		GUISettingss.showControls = PlayerPrefs.GetInt("ShowControls", GUISettingss.showControls ? 1 : 0) == 1;
		GUISettingss.tableScores = Split(PlayerPrefs.GetString("TableScores"), "ยง");
		GUISettingss.ratedTables = Split(PlayerPrefs.GetString("RatedTables"), "\n");
		GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", GUISettingss.defaultLanguage);
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", GUISettingss.langsVersions);
		yield return StartCoroutine(LanguageManager.LoadLanguage(GUISettingss.defaultLanguage));
		AudioSource intro = GetComponent(typeof(AudioSource)) as AudioSource;
		intro.volume = GUISettingss.volumeFX;
		intro.Play();
		WWW version = new WWW("http://www.pinball-tables.example/Pinball/GetVersion.php");
		yield return version;
		if (version.error == null)
		{
			publmayorversion = UnityBuiltins.parseInt(version.text);
		}
		Application.LoadLevel("Settings");
	}

	// SavePrefs joins with the separator and none after the last, so an empty string is an empty list.
	private static UnityScript.Lang.Array Split(string joined, string separator)
	{
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		if (joined.Length > 0)
		{
			// StringSplitOptions.None keeps empty items: "a\n\nb" gives three entries, the middle
			// one empty.
			foreach (string item in joined.Split(new string[] { separator }, StringSplitOptions.None)) list.Add(item);
		}
		return list;
	}
}
