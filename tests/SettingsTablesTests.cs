/*
 * Drives the Settings scene through the test host and reads back the controls drawn on the last
 * frame to see which table is shown. Every key press or click is followed by a few frames so the
 * GUI can react and redraw before anything is checked. The tests cover the tab lists, the arrows,
 * the slider and the preview button, and the download, storing and rating of online tables. A
 * listener that accepts connections but never replies makes requests hang, so cancelling them and
 * late answers can be tested. Static GUISettingss fields are set before a scene loads so that it
 * starts from a known state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SettingsTablesTests : GameTest
{
	/// <summary>
	/// True when the last frame drew a Label with the table's name and another reading "by: " plus
	/// the author; the two labels are looked for separately, not as a pair.
	/// </summary>
	static bool Shows(string name, string author)
	{
		return Host.LastControls.Any(c => c.kind == "Label" && c.text == name) && Host.LastControls.Any(c => c.kind == "Label" && c.text == "by: " + author);
	}

	/// <summary>
	/// Joins the first word of each control text containing "star", for example "fullstar fullstar
	/// halfstar"; it is the empty string when no stars were drawn.
	/// </summary>
	static string Stars() { return string.Join(" ", Host.LastControls.Where(c => c.text.Contains("star")).Select(c => c.text.Split(' ')[0])); }

	static void Key(string name)
	{
		Host.KeyDown(name);
		Host.KeyUp(name);
		// Three frames let the key take effect and the GUI redraw before LastControls is read.
		Host.Frames(3);
	}

	// The preview (which starts the game) and the left and right arrows.
	static GUIControl Button(int width, int index) { return Host.LastControls.Where(c => c.kind == "Button" && c.rect.width == width).ElementAt(index); }

	static void ClickAt(float x, float y)
	{
		Host.Click(x, y);
		Host.Frames(3);
	}

	// The Settings scene, once the server's list (or the stored one) is in.
	static void OpenSettings(params string[] completed)
	{
		// The completed-scores list is replaced before the load, so the scene starts with exactly
		// the given entries.
		GUISettingss.tableScores = new UnityScript.Lang.Array();
		foreach (string score in completed) GUISettingss.tableScores.Add(score);
		Host.Load("Settings");
		Until(() => Host.LastControls.Any(c => c.text == "Online" && c.enabled));
	}

	/// <summary>
	/// The local copy of an online table is kept under dataFolder/Online as the table's file name
	/// plus ".pinb".
	/// </summary>
	string Stored(string table) { return Path.Combine(dataFolder, "Online", table + ".pinb"); }

	void Store(string table)
	{
		Directory.CreateDirectory(Path.Combine(dataFolder, "Online"));
		File.Copy(Path.Combine(serverFolder, "Tables", table + ".pinb"), Stored(table));
	}

	[Fact]
	public void TabsListTheirTablesArrowsAndSliderPickOneAndThePreviewStartsIt()
	{
		Directory.CreateDirectory(Path.Combine(dataFolder, "Custom"));
		File.WriteAllLines(Path.Combine(dataFolder, "Custom", "My_Table.pinb"), File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Tables", "02_-_Second_Table.pinb")).Select((l, i) => i == 0 ? "Me" : l));
		StartServer();
		Host.Load("Settings");
		Host.Frame();
		// Before the server's list arrives only the Online tab is disabled.
		Assert.False(Control("SelectionGrid", "Online").enabled);
		Assert.True(Control("SelectionGrid", "Custom").enabled);
		Assert.True(Shows("01 - First Table", "Pinball Team"));
		Color[] tick = Enumerable.Repeat(Color.white, 400).ToArray();
		// The 400 white pixels fill a 20x20 square of the tick image; the preview's pixels at
		// (169, 119) and (188, 138) are that square's opposite corners, since 188 - 169 + 1 = 20.
		Find("Settings").GetComponent<GUISettingss>().checkedImage.SetPixels(0, 0, 20, 20, tick);
		// A score for the second table marks it as completed, and the preview draws the tick for
		// it.
		GUISettingss.tableScores.Add("02 - Second Table|900");
		Until(() => Control("SelectionGrid", "Online").enabled);

		Key("right");
		Assert.True(Shows("02 - Second Table", "Pinball Team"));
		Texture2D preview = (Texture2D)Host.LastControls.First(c => c.kind == "Texture").image;
		Assert.Equal(Color.white, preview.GetPixel(169, 119));
		Assert.Equal(Color.white, preview.GetPixel(188, 138));
		Key("right");
		Key("right");
		// With three tables, right, right and left go from the second to the third, stay on the
		// third at the end, then return to the second.
		Key("left");
		Assert.True(Shows("02 - Second Table", "Pinball Team"));
		// The first 40-wide button is the left arrow and the second is the right arrow.
		Click(Button(40, 0));
		Host.Frames(3);
		Assert.True(Shows("01 - First Table", "Pinball Team"));
		Click(Button(40, 0));
		Host.Frames(3);
		// An arrow at the end of the list moves nothing and leaves the slider working.
		Click(Host.LastControls.First(c => c.kind == "Slider"));
		Host.Frames(3);
		Assert.True(Shows("02 - Second Table", "Pinball Team"));
		Key("left");
		Click(Button(40, 1));
		Host.Frames(3);
		Assert.True(Shows("02 - Second Table", "Pinball Team"));
		Key("left");
		// The slider's middle is the second of three tables.
		Click(Host.LastControls.First(c => c.kind == "Slider"));
		Host.Frames(3);
		Assert.True(Shows("02 - Second Table", "Pinball Team"));

		Click(Control("SelectionGrid", "Online"));
		Until(() => Shows("Haunted Manor", "Ben Carter"));
		Click(Control("SelectionGrid", "Custom"));
		Until(() => Shows("My Table", "Me"));
		Host.Frames(3);
		// The 240-wide button is the preview; clicking it loads Game with the selected table.
		Click(Button(240, 0));
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("My Table", GUISettingss.tableName);
	}

	[Fact]
	public void OnlineTableIsDownloadedSavedRatedAndDownloadedAgain()
	{
		StartServer();
		OpenSettings("Haunted Manor|100");
		Click(Control("SelectionGrid", "Online"));
		Until(() => File.Exists(Stored("Haunted_Manor")) && Shows("Haunted Manor", "Ben Carter"));
		// A click on the Online tab asks for the table's rating (votes 5, 4, 5).
		ClickAt(100, 100);
		// The votes 5, 4 and 5 average about 4.67, which is drawn as four full stars and a half
		// star.
		Until(() => Stars() == "fullstar fullstar fullstar fullstar halfstar");

		File.Delete(Stored("Haunted_Manor"));
		Key("r");
		Until(() => File.Exists(Stored("Haunted_Manor")));
		// After the download triggered by "r", the completed-scores list holds no entries.
		Assert.Equal(0, GUISettingss.tableScores.length);

		// A server that never answers: the download waits until a click cancels it.
		StopServer();
		// This listener takes the port the server used, accepts connections and never replies, so
		// the next download hangs instead of failing.
		TcpListener silent = new TcpListener(IPAddress.Loopback, port);
		silent.Start();
		Key("right");
		Assert.Equal("loading 200x150", Host.LastControls.First(c => c.kind == "Texture").text);
		ClickAt(100, 100);
		silent.Stop();
		Assert.True(Shows("Haunted Manor", "Ben Carter"));
		// The cancelled download leaves the previous table on screen and writes no file.
		Assert.False(File.Exists(Stored("Jungle_Run")));
	}

	[Fact]
	public void WithoutTheServersListTheStoredOnlineTablesAreListed()
	{
		Store("Haunted_Manor");
		Store("Jungle_Run");
		// The saved table, as the start reads it back.
		GUISettingss.tableType = PinballTable.ONLINE_TYPE;
		GUISettingss.tableName = "Jungle Run";
		OpenSettings();
		Assert.True(Shows("Jungle Run", "Chloe Nguyen"));
		Key("left");
		Assert.True(Shows("Haunted Manor", "Ben Carter"));
	}

	[Fact]
	public void FirstOnlineTableFailingToDownloadGoesBackToTheFirstOriginalTable()
	{
		StartServer();
		OpenSettings();
		Key("right");
		// The server lists the table but fails to send it.
		File.Delete(Path.Combine(serverFolder, "Tables", "Haunted_Manor.pinb"));
		Click(Control("SelectionGrid", "Online"));
		// The failed download switches the table type back to the original tables.
		Until(() => GUISettingss.tableType == PinballTable.ORIGINAL_TYPE);
		Host.Frames(3);
		Assert.True(Shows("01 - First Table", "Pinball Team"));
	}

	// A rating that comes back after the selection went past the online list's end, on a longer list.
	[Fact]
	public void RatingAnsweredPastTheOnlineListsEndIsDroppedAndRatingsGoOn()
	{
		File.Delete(Path.Combine(serverFolder, "Tables", "Jungle_Run.pinb"));
		File.Delete(Path.Combine(serverFolder, "Tables", "Space_Station.pinb"));
		StartServer();
		OpenSettings();
		Click(Control("SelectionGrid", "Online"));
		Until(() => Shows("Haunted Manor", "Ben Carter"));
		StopServer();
		// With no reply on the port, the rating request stays in flight while the selection moves.
		TcpListener silent = new TcpListener(IPAddress.Loopback, port);
		silent.Start();
		GUISettingss gui = Find("Settings").GetComponent<GUISettingss>();
		ClickAt(100, 100);
		Assert.True(gui.isDownloadingRating);
		// The Original tab and the right key move the selection away before the request ends.
		Click(Control("SelectionGrid", "Original"));
		Key("right");
		silent.Stop();
		Until(() => !gui.isDownloadingRating);
		// The rating that ends after the selection has moved is dropped without logging an error.
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RatingRequestWithABadAnswerShowsNoStars()
	{
		// The stored copy lets the table be listed even after the server's file is gone.
		Store("Haunted_Manor");
		StartServer();
		OpenSettings();
		// The server no longer knows the table: its rating is "404 Not found".
		File.Delete(Path.Combine(serverFolder, "Tables", "Haunted_Manor.pinb"));
		Click(Control("SelectionGrid", "Online"));
		Host.Frames(3);
		Assert.True(Shows("Haunted Manor", "Ben Carter"));
		GUISettingss gui = Find("Settings").GetComponent<GUISettingss>();
		ClickAt(100, 100);
		Until(() => !gui.isDownloadingRating);
		Host.Frame();
		Assert.Equal("", Stars());
	}
}
