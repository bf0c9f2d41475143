using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The GUI's texts in the chosen language, from the languages file shipped with the game: a row per
// English text, tab-separated, a column per flag (0 English).
public class LanguageManager
{
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	// The text in the loaded language, or the English one where that language lacks it.
	public static string GetText(string english)
	{
		string text;
		return texts.TryGetValue(english, out text) && text.Length > 0 ? text : english;
	}

	public static IEnumerator LoadLanguage(int index)
	{
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Languages.txt")))
		{
			string[] columns = line.Split('\t');
			if (columns.Length > index) loaded[columns[0]] = columns[index];
		}
		texts = loaded;
		yield break;
	}
}
