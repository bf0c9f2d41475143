// Stand-in for the Unity engine's runtime services (Application, PlayerPrefs, Input, Time, Screen,
// Cursor, immediate-mode GUI, WWW, coroutine yields): not Unity's code, only the members that the game's
// scripts call. The host (see Host.cs) sets the input, the screen and the clicks, and reads what the
// game drew, played, opened and asked to quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// A plain field preset to LinuxPlayer, so tests can switch it; in Unity, platform is a
		/// read-only property giving the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		/// <summary>
		/// Only records the URL for the host; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		public static void CancelQuit() { Host.QuitCancelled = true; }
		/// <summary>
		/// Only sets a flag for the host to read; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Host.quitAsked = true; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PINBALL_DATA");
				// The path comes from PINBALL_DATA, or else a Pinball folder under ~/.local/share,
				// and the folder is created on every read; Unity's Linux path lies under
				// ~/.config/unity3d.
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Pinball");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		// Drops what was read, so the next call reads the file again (a new start of the game).
		internal static void Forget() { prefs = null; }

		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string s;
			int v;
			return Prefs.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			string s;
			float v;
			return Prefs.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string s;
			return Prefs.TryGetValue(key, out s) ? s : defaultValue;
		}

		/// <summary>
		/// Prefs reach the file only through this call; Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
	}

	public enum KeyCode { LeftArrow, RightArrow, Mouse0 }

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttons = new HashSet<string>(), keys = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		internal static string Name(KeyCode key) { return key == KeyCode.LeftArrow ? "left" : key == KeyCode.RightArrow ? "right" : key == KeyCode.Mouse0 ? "mouse 0" : ""; }

		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(Name(key)); }
		public static bool GetMouseButton(int button) { return keys.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// This stays 1/60 unless the host sets it; in Unity it is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	// What a GUI call drew in the last frame, for the host to read.
	public class GUIControl
	{
		public string kind, text, value;
		public Rect rect;
		public bool enabled;
		public Texture image;

		public override string ToString() { return kind + " " + rect + " \"" + text + "\"" + (value == null ? "" : " = " + value) + (enabled ? "" : " (disabled)"); }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Records the control and tells whether the host's click falls on it, and where across it.
		static bool Clicked(string kind, Rect rect, string text, string value, out float across, out float down)
		{
			Rect onScreen = Record(kind, rect, text, value);
			across = down = 0;
			if (!enabled || Host.click == null || !onScreen.Contains(Host.click.Value)) return false;
			across = (Host.click.Value.x - onScreen.x) / onScreen.width;
			down = (Host.click.Value.y - onScreen.y) / onScreen.height;
			Host.click = null;
			return true;
		}

		static Rect Record(string kind, Rect rect, string text, string value)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(rect.x, rect.y, 0)), b = matrix.MultiplyPoint(new Vector3(rect.x + rect.width, rect.y + rect.height, 0));
			Rect onScreen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
			Host.Controls.Add(new GUIControl { kind = kind, rect = onScreen, text = text, value = value, enabled = enabled });
			return onScreen;
		}

		static string Name(Texture texture) { return texture == null ? "" : texture.name + " " + texture.width + "x" + texture.height; }

		public static bool Button(Rect position, string text)
		{
			float across, down;
			return Clicked("Button", position, text, null, out across, out down);
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			float across, down;
			if (!Clicked("SelectionGrid", position, string.Join("|", texts), selected.ToString(), out across, out down)) return selected;
			int rows = (texts.Length + xCount - 1) / xCount;
			return Math.Min(texts.Length - 1, (int)(down * rows) * xCount + (int)(across * xCount));
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			float across, down;
			return Clicked("Toggle", position, text, value.ToString(), out across, out down) ? !value : value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			float across, down;
			return Clicked("Slider", position, "", value.ToString("0.###", CultureInfo.InvariantCulture), out across, out down) ? leftValue + across * (rightValue - leftValue) : value;
		}

		public static void Label(Rect position, string text) { Record("Label", position, text, null); }
		public static void Label(Rect position, Texture image) { Record("Label", position, Name(image), null); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Name(image), null); Host.Controls[Host.Controls.Count - 1].image = image; }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A request made with .NET's HttpClient, which honours http_proxy; error is null on success.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task request;
		byte[] data = new byte[0];

		public string error { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }

		public WWW(string url) { request = Fetch(url); }

		async Task Fetch(string url)
		{
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}
