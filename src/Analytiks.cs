using System;
using System.Collections;
using UnityEngine;

// Sends the game's events to the server with the session counts.
public class Analytiks
{
	public static int session;

	public static int totalsessions;

	public static IEnumerator LogEvent(string name)
	{
		WWW request = new WWW("http://www.pinball-tables.example/Pinball/LogEvent.php?Event=" + Uri.EscapeDataString(name) + "&Session=" + session + "&Total=" + totalsessions);
		yield return request;
	}
}
