/*
 * Checks the game's start: the Intro scene reads the saved preferences into GUISettingss, plays
 * the intro sound at the saved effects volume and reads a version number from the server before
 * opening Settings. StartGame loads Intro and waits until Settings has loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	static void StartGame()
	{
		Host.Load("Intro");
		Until(() => Application.loadedLevelName == "Settings");
	}

	[Fact]
	public void IntroReadsTheSavedPrefsAndTheVersionThenOpensSettings()
	{
		StartServer();
		PlayerPrefs.SetFloat("VolumeFX", 0.25f);
		PlayerPrefs.SetFloat("VolumeBG", 0.125f);
		PlayerPrefs.SetString("TableName", "Jungle_Run");
		PlayerPrefs.SetInt("TableType", 1);
		PlayerPrefs.SetInt("RelaxMode", 1);
		PlayerPrefs.SetInt("FasterRender", 1);
		PlayerPrefs.SetInt("ShowInstructions", 1);
		PlayerPrefs.SetInt("ShowControls", 1);
		PlayerPrefs.SetString("TableScores", "Jungle_Run|900ยงSpace_Station|50");
		PlayerPrefs.SetString("RatedTables", "Jungle_Run\nHaunted_Manor");
		PlayerPrefs.SetInt("Language", 5);
		PlayerPrefs.SetString("LangVersions", "1.2");
		PlayerPrefs.Save();
		// Runs after Save so the game starts again and reads the values just written.
		Restart();
		StartGame();
		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.Equal(0.125f, GUISettingss.volumeBG);
		Assert.Equal("Jungle_Run", GUISettingss.tableName);
		Assert.Equal(1, GUISettingss.tableType);
		Assert.True(GUISettingss.relaxMode && GUISettingss.fastRender && GUISettingss.showInstructions && GUISettingss.showControls);
		// The saved score string is split at its separator into two entries.
		Assert.Equal(new object[] { "Jungle_Run|900", "Space_Station|50" }, GUISettingss.tableScores.Cast<object>());
		Assert.Equal(new object[] { "Jungle_Run", "Haunted_Manor" }, GUISettingss.ratedTables.Cast<object>());
		Assert.Equal(5, GUISettingss.defaultLanguage);
		Assert.Equal("1.2", GUISettingss.langsVersions);
		Assert.Equal("Configurações", LanguageManager.GetText("Settings"));
		// The intro sound plays at the saved effects volume, 0.25.
		Assert.Contains(Host.Sounds, s => s.clip == "intro" && s.volume == 0.25f);
		Assert.Equal(2, PlayIntroSound.publmayorversion);
	}

	[Fact]
	public void WithTheServerDownTheVersionStaysAndSettingsStillOpens()
	{
		// No server is started here, so the preset version 3 is kept and Settings still opens.
		PlayIntroSound.publmayorversion = 3;
		StartGame();
		Assert.Equal(3, PlayIntroSound.publmayorversion);
	}
}
