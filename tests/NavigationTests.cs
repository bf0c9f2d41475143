/*
 * Drives the menu scenes through the host. Open loads a scene and draws one frame. Press and Flag
 * click a recorded control's rectangle and draw the frames that follow. The checks then read the
 * controls drawn last frame, Application.loadedLevelName, the game's statics and the prefs file.
 * Tabs are found as buttons drawn at y 0, and the current scene as the selection grid drawn there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests : GameTest
{
	// The four tabs drawn last frame: Game, Settings, Editor, About.
	static GUIControl[] Tabs() { return Host.LastControls.Where(c => c.kind == "Button" && c.rect.y == 0).ToArray(); }

	/// <summary>
	/// Single throws unless exactly one selection grid lies at y 0. Its recorded text is its labels
	/// joined by "|", so the equalities below show it holds only the current scene's name.
	/// </summary>
	static string Selected() { return Host.LastControls.Single(c => c.kind == "SelectionGrid" && c.rect.y == 0).text; }

	/// <summary>
	/// The frame after the load fills Host.LastControls with what the scene draws, which Control,
	/// Tabs and Selected read.
	/// </summary>
	static void Open(string scene)
	{
		Host.Load(scene);
		Host.Frame();
	}

	// Clicks a tab, or anything else, and draws the scene that it leads to.
	static void Press(GUIControl control)
	{
		Click(control);
		Host.Frame();
	}

	// Clicks one of the twelve flags at the bottom of the Settings screen (1280x720, no scaling).
	static void Flag(int index)
	{
		Host.Click(310 + 60 * index, 690);
		Host.Frames(2);
	}

	/// <summary>
	/// The base class points PINBALL_DATA at dataFolder, so this is where the stub's
	/// PlayerPrefs.Save writes.
	/// </summary>
	string PrefsFile { get { return Path.Combine(dataFolder, "PlayerPrefs.json"); } }

	/// <summary>
	/// Moves between Settings, Editor and About leave no prefs file. It appears only once Game is
	/// entered, and New Game sets startNewGame without leaving Game.
	/// </summary>
	[Fact]
	public void TabsGoFromSceneToSceneShowingTheCurrentOne()
	{
		Open("Settings");
		Assert.Equal("Settings", Selected());
		Press(Control("Button", "Editor"));
		Assert.Equal("Editor", Application.loadedLevelName);
		Assert.Equal("Editor", Selected());
		Press(Control("Button", "About"));
		Assert.Equal("About", Selected());
		Press(Control("Button", "Settings"));
		Assert.Equal("Settings", Application.loadedLevelName);
		Assert.False(File.Exists(PrefsFile));
		Press(Control("Button", "Game"));
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(File.Exists(PrefsFile));
		Assert.False(GUISettingss.startNewGame);
		Click(Control("Button", "New Game"));
		Assert.True(GUISettingss.startNewGame);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void TabsScaleBelowTheWidthLimitAndWaitForTheOnlineTable()
	{
		Host.SetScreen(1024, 768);
		Open("About");
		Assert.Equal(new Rect(320, 0, 96, 48), Tabs()[0].rect);
		Host.SetScreen(600, 800);
		Host.Frame();
		Assert.Equal(100, Tabs()[0].rect.x, 3);
		Assert.Equal(50, Tabs()[0].rect.height, 3);
		Host.SetScreen(1280, 720);
		// The recorded enabled flag is GUI.enabled at draw time. The stub's Clicked ignores clicks
		// while it is false, so pressing the Editor tab below leaves the scene at About.
		GUISettingss.isOnlineTableLoaded = false;
		Host.Frame();
		Assert.All(Tabs(), tab => Assert.False(tab.enabled));
		Press(Tabs()[2]);
		Assert.Equal("About", Application.loadedLevelName);
	}

	/// <summary>
	/// A TresDm build draws the tabs only when koins is above zero or unlocked is set.
	/// </summary>
	[Fact]
	public void TresDmBuildThatIsNotUnlockedDrawsNoTab()
	{
		GUIAbout.appStore = AppStore.TresDm;
		Open("Settings");
		Assert.Empty(Tabs());
		GUIAbout.koins = 1;
		Host.Frame();
		Assert.Equal(4, Tabs().Length);
		GUIAbout.koins = 0;
		GUIAbout.unlocked = true;
		Host.Frame();
		Assert.Equal(4, Tabs().Length);
	}

	[Fact]
	public void SettingsOptionsSetTheirValuesAndTheFlagsTheLanguage()
	{
		Open("Settings");
		Press(Control("Toggle", "Show Instructions"));
		Press(Control("Toggle", "Faster Render"));
		Assert.True(GUISettingss.showInstructions);
		Assert.True(GUISettingss.fastRender);
		// The sounds slider spans 0 to 1 and the music slider 0 to 0.5, both 200 wide at x 920.
		Host.Click(970, 440);
		Host.Frame();
		Host.Click(1070, 520);
		Host.Frame();
		// The sounds click gives across = (970 - 920) / 200 = 0.25, so 0 + 0.25 * 1 = 0.25. The
		// music click gives (1070 - 920) / 200 = 0.75, and 0.75 * 0.5 = 0.375.
		Assert.Equal(0.25f, GUISettingss.volumeFX, 3);
		Assert.Equal(0.375f, GUISettingss.volumeBG, 3);
		// On the default LinuxPlayer platform no controls toggle is drawn. It appears after the
		// switch to Android below.
		Assert.DoesNotContain(Host.LastControls, c => c.text == "Show Controls");
		string[] settingsTab = new string[12];
		// Each flag sets defaultLanguage to its index. Twelve distinct Settings tab texts show
		// that every language names that tab differently.
		for (int i = 11; i >= 0; i--)
		{
			Flag(i);
			Assert.Equal(i, GUISettingss.defaultLanguage);
			settingsTab[i] = Tabs()[1].text;
		}
		Assert.Equal(12, settingsTab.Distinct().Count());
		Flag(7);
		Assert.Equal("Громкость звуков", Host.LastControls.Single(c => c.kind == "Label" && c.rect.y == 380).text);
		Assert.Equal("Игра", Tabs()[0].text);

		// The stub's platform is a plain field, so this redraws Settings as Android in the
		// language flag 7 left set.
		Application.platform = RuntimePlatform.Android;
		Open("Settings");
		Press(Host.LastControls.Single(c => c.kind == "Toggle" && c.text == "Показать управление"));
		Assert.True(GUISettingss.showControls);
	}

	[Fact]
	public void DownloadButtonShowsForAnotherVersionAndOpensThePlatformsDownload()
	{
		// A fake xdg-open on PATH writes its first argument to a file. On Linux the URL reaches
		// that file, yet it never appears in Host.OpenedUrls, unlike the OSX press, which goes
		// through Application.OpenURL.
		string bin = Path.Combine(dataFolder, "bin"), opened = Path.Combine(bin, "opened"), path = Environment.GetEnvironmentVariable("PATH");
		Directory.CreateDirectory(bin);
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
		File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		try
		{
			Open("Settings");
			Func<bool> shown = () => Host.LastControls.Any(c => c.text == "Download New Version");
			Assert.False(shown());
			// A major version of 2 makes the download button appear. Either unibill or mobile then
			// hides it again.
			PlayIntroSound.publmayorversion = 2;
			Host.Frame();
			Press(Control("Button", "Download New Version"));
			Assert.Equal("http://www.pinball-tables.example/Pinball/downloads/Linux/Pinball.zip", File.ReadAllText(opened).Trim());
			Application.platform = RuntimePlatform.OSXPlayer;
			Press(Control("Button", "Download New Version"));
			Assert.Equal(new[] { "http://www.pinball-tables.example/Pinball/downloads/MacOSX/Pinball.zip" }, Host.OpenedUrls);
			GUIAbout.unibill = true;
			Host.Frame();
			Assert.False(shown());
			GUIAbout.unibill = false;
			PlayIntroSound.mobile = true;
			Host.Frame();
			Assert.False(shown());
		}
		finally
		{
			// PATH is process-wide, so it is put back even when an assertion fails.
			Environment.SetEnvironmentVariable("PATH", path);
		}
	}

	[Fact]
	public void LanguageThatLacksATextShowsTheEnglishOne()
	{
		Open("Settings");
		// Flag 3 gives the German tab names, while the grid drawn with them keeps the text Online.
		Flag(3);
		Assert.Equal(new[] { "Spiel", "Einstellungen", "Editor", "Info" }, Tabs().Select(t => t.text));
		Assert.Contains(Host.LastControls, c => c.kind == "SelectionGrid" && c.text == "Online");
	}

	[Fact]
	public void QuittingLogsTheEventSavesThePrefsAndTheNextStartReadsThemBack()
	{
		StartServer();
		Open("Settings");
		Flag(3);
		Host.Click(970, 440);
		Host.Frame();
		Press(Tabs()[0]);
		GUISettingss.volumeBG = 0.125f;
		GUISettingss.tableScores.Add("Jungle_Run|900");
		GUISettingss.tableScores.Add("Space_Station|50");
		// The first quit is held back for the event and the prefs; the game's own quit goes through.
		Host.Quit();
		Assert.True(Host.QuitCancelled);
		Assert.False(Host.HasQuit);
		Host.Frame();
		Assert.True(Host.HasQuit);
		string log = Path.Combine(serverFolder, "events.log");
		Until(() => File.Exists(log) && File.ReadAllText(log).Contains("\tQuit Game\t1\t1\n"));
		Host.Frames(3);
		Assert.Single(File.ReadAllLines(log), l => l.Contains("Quit Game"));

		// Restart clears statics but keeps dataFolder. So volumeBG and the scores, set after
		// leaving Settings, come back only because quitting saved them.
		Restart();
		Open("Intro");
		Until(() => Application.loadedLevelName == "Settings");
		Host.Frame();
		Assert.Equal(0.25f, GUISettingss.volumeFX, 3);
		Assert.Equal(0.125f, GUISettingss.volumeBG);
		Assert.Equal(new object[] { "Jungle_Run|900", "Space_Station|50" }, GUISettingss.tableScores.Cast<object>());
		Assert.Equal("Einstellungen", Tabs()[1].text);
	}
}
