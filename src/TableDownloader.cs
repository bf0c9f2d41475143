/*
 * Start runs once and ends with either isListLoaded or errorLoading set; DownloadTable clears both
 * of its flags first, then sets tableData with isTableLoaded, or sets errorLoading and leaves the
 * last good tableData. Callers poll these flags while the coroutines run.
 */
using System;
using System.Collections;
using UnityEngine;

// Fetches the server's table list when the Settings screen starts, and a table's file on demand.
[System.Serializable]
public class TableDownloader : MonoBehaviour
{
	public string[] tableList;

	public bool isListLoaded;

	public bool isTableLoaded;

	public bool errorLoading;

	public byte[] tableData;

	private string serverUrl = "http://www.pinball-tables.example/Pinball/";

	public virtual IEnumerator Start()
	{
		WWW list = new WWW(serverUrl + "GetTableList.php");
		yield return list;
		if (list.error != null)
		{
			errorLoading = true;
		}
		else
		{
			// Dropping "\r" and empty entries turns "A\r\nB\r\n" into the list ["A", "B"].
			tableList = list.text.Replace("\r", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			isListLoaded = true;
		}
	}

	public virtual IEnumerator DownloadTable(string name)
	{
		isTableLoaded = false;
		errorLoading = false;
		WWW table = new WWW(serverUrl + "Tables/" + name + ".pinb");
		yield return table;
		if (table.error != null)
		{
			errorLoading = true;
		}
		else
		{
			tableData = table.bytes;
			isTableLoaded = true;
		}
	}
}
