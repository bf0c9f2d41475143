// The host's part, which Unity plays for the game: loads the first scene, builds each scene that the
// game asks for, runs the frames at 60 a second and turns typed lines into input. After each line it
// prints what changed: the scene, the table shown, the score, the sounds, the URLs opened, the errors.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	static GameObject ball;
	static string scene, table;
	static long score;
	static int sounds, urls, errors;

	public static void Main()
	{
		// The builder must be set before the first Load so that Intro's objects exist; Run(60)
		// then gives the intro one second of frames before the prompt.
		Console.WriteLine("Commands: key NAME | hold NAME [VALUE] | release NAME | click X Y | hit PART [SPEED] | leave PART | hover PART | unhover PART | move NAME X Y Z | rename NAME NEW | mesh NAME | show NAME | frames N | wait SECONDS | gui | quit");
		Host.SceneBuilder = Scenes.Build;
		Host.Load("Intro");
		Run(60);
		string line;
		// Input ends at quit or at the end of input; a failing line (a bad number, a missing word)
		// throws, its message is printed after a question mark, and no frames run for it.
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				Run(Do(words));
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
		// The quit event goes out before the program ends.
		Host.RunUntil(() => !Host.IsWaiting, 5);
		if (Host.HasQuit) Console.WriteLine("the game quit");
	}

	/// <summary>
	/// Reads an optional numeric word with the invariant culture, so "0.5" parses the same on every
	/// locale; an absent word gives the default, a bad one throws.
	/// </summary>
	static float Number(string[] words, int index, float otherwise)
	{
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;
	}

	// Applies a typed line and tells how many frames to run after it: a few, as a player's lines come.
	static int Do(string[] words)
	{
		GameObject target = words.Length > 1 ? Host.Find(words[1]) : null;
		switch (words[0])
		{
			case "key":
				Host.KeyDown(words[1]);
				Host.KeyUp(words[1]);
				return 3;
			case "hold":
				// Plunger and Nudge are axes, so hold takes a value for them (default 1); any
				// other name is a button.
				if (words[1] == "Plunger" || words[1] == "Nudge") Host.SetAxis(words[1], Number(words, 2, 1));
				else Host.SetButton(words[1], true);
				return 3;
			case "release":
				// release clears both the axis and the button, since the line doesn't say which
				// kind the name is.
				Host.SetAxis(words[1], 0);
				Host.SetButton(words[1], false);
				return 3;
			case "click":
				Host.Click(Number(words, 1, 0), Number(words, 2, 0));
				return 3;
			case "hit":
				Host.Hit(ball, target, Number(words, 2, 5));
				return 3;
			case "leave":
				target.SendMessage("OnCollisionExit", new Collision(ball, Vector3.zero));
				return 3;
			case "hover":
				target.SendMessage("OnMouseEnter");
				return 3;
			case "unhover":
				target.SendMessage("OnMouseExit");
				return 3;
			case "move":
				target.transform.position = new Vector3(Number(words, 2, 0), Number(words, 3, 0), Number(words, 4, 0));
				return 3;
			case "rename":
				target.name = words[2];
				return 3;
			case "mesh":
				// The path Holder/Opening/Ext matches the hierarchy that Scenes.Pipe builds for
				// each pipe end.
				Transform ext = target.transform.Find("Holder").Find("Opening").Find("Ext");
				Vector3[] points = ext.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => ext.localToWorldMatrix.MultiplyPoint(v)).ToArray();
				// Gives min..max of one world coordinate over the vertices, or "-" when the mesh
				// has none; x from -0.5 to 0.5 prints "-0.5..0.5".
				Func<Func<Vector3, float>, string> range = axis => points.Length == 0 ? "-" : string.Format(CultureInfo.InvariantCulture, "{0:0.##}..{1:0.##}", points.Min(axis), points.Max(axis));
				Console.WriteLine("  " + words[1] + " Ext" + (ext.GetComponent<Renderer>().enabled ? "" : " (hidden)") + ": " + points.Length + " vertices, x " + range(v => v.x) + ", y " + range(v => v.y) + ", z " + range(v => v.z));
				return 0;
			case "show":
				Transform t = target.transform;
				Rigidbody body = target.GetComponent<Rigidbody>();
				Renderer renderer = target.GetComponent<Renderer>();
				// The cast to object compares the parent reference itself, not through Unity's
				// overloaded equality.
				string shown = "  " + words[1] + ": position " + t.position + ", rotation " + t.eulerAngles + ", parent " + ((object)t.parent == null ? "none" : t.parent.name);
				if (body != null) shown += ", velocity " + body.velocity + (body.isKinematic ? ", kinematic" : ", not kinematic");
				if (renderer != null && renderer.material != null)
				{
					Color c = renderer.material.color;
					shown += string.Format(CultureInfo.InvariantCulture, ", colour ({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a);
				}
				Console.WriteLine(shown);
				return 0;
			case "frames":
				// frames and wait truncate: "wait 1.5" runs 90 frames, "frames 2.9" runs 2.
				return (int)Number(words, 1, 1);
			case "wait":
				return (int)(Number(words, 1, 1) * 60);
			case "gui":
				foreach (GUIControl control in Host.LastControls) Console.WriteLine("  " + control);
				return 0;
			case "quit":
				Host.Quit();
				return 3;
		}
		Console.WriteLine("? unknown command " + words[0]);
		return 0;
	}

	// Runs the frames in real time, and on while the game waits for the network.
	static void Run(int frames)
	{
		// The loop goes on past the asked frames only while the host is waiting, and at most ten
		// seconds after Run began; Sleep(1000 / 60) is 16 ms by integer division.
		DateTime end = DateTime.Now.AddSeconds(10);
		for (int i = 0; i < frames || (Host.IsWaiting && DateTime.Now < end); i++)
		{
			Host.Frame();
			// A scene change seen here refreshes the ball before Report records the new scene
			// name.
			if (Application.loadedLevelName != scene) ball = Host.Find("Ball");
			Report();
			Thread.Sleep(1000 / 60);
		}
	}

	static void Report()
	{
		if (Application.loadedLevelName != scene) Console.WriteLine("scene: " + (scene = Application.loadedLevelName));
		// In Settings, the label showing the chosen table's name is followed by its author's
		// label; the pair is printed whenever it changes.
		GUIControl name = Host.LastControls.FirstOrDefault(c => c.kind == "Label" && c.text == GUISettingss.tableName);
		if (scene == "Settings" && name != null)
		{
			GUIControl author = Host.LastControls[Host.LastControls.IndexOf(name) + 1];
			string shown = name.text + " " + author.text;
			if (shown != table) Console.WriteLine("table: " + (table = shown));
		}
		if (GUIGame.currentScore != score) Console.WriteLine("score: " + (score = GUIGame.currentScore));
		// The counts remember how many entries were already printed, so each pass prints only the
		// ones added since.
		foreach (Sound sound in Host.Sounds.Skip(sounds)) Console.WriteLine("sound: " + sound);
		foreach (string url in Host.OpenedUrls.Skip(urls)) Console.WriteLine("url: " + url);
		foreach (string error in Host.Errors.Skip(errors)) Console.WriteLine("error: " + error);
		sounds = Host.Sounds.Count;
		urls = Host.OpenedUrls.Count;
		errors = Host.Errors.Count;
	}
}
