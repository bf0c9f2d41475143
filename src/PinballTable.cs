using System;
using System.IO;
using System.Text;
using UnityEngine;

// A table file: line 1 its author, line 2 its 200x150 PNG preview in base64. Original tables ship with
// the game, custom ones are in persistentDataPath/Custom and downloaded online ones in
// persistentDataPath/Online, each named after the table with "_" for spaces.
public class PinballTable
{
	public const int ORIGINAL_TYPE = 0;

	public const int ONLINE_TYPE = 1;

	public const int CUSTOM_TYPE = 2;

	public string tableName;

	public int tableType;

	public string author;

	public byte[] imageData;

	private byte[] tableData;

	public PinballTable(string name, int type)
	{
		tableName = name;
		tableType = type;
	}

	// A table downloaded from the server, with the file's data as it came.
	public PinballTable(string name, byte[] data)
	{
		tableName = name;
		tableType = ONLINE_TYPE;
		tableData = data;
	}

	public static string Folder(int type)
	{
		if (type == ORIGINAL_TYPE) return Path.Combine(Application.streamingAssetsPath, "Tables");
		return Path.Combine(Application.persistentDataPath, type == ONLINE_TYPE ? "Online" : "Custom");
	}

	private string FilePath(int type)
	{
		return Path.Combine(Folder(type), tableName + ".pinb");
	}

	public virtual bool LoadOriginalTable()
	{
		return LoadFile(ORIGINAL_TYPE);
	}

	public virtual bool LoadCustomTable()
	{
		return LoadFile(CUSTOM_TYPE);
	}

	// The stored copy of an online table.
	public virtual bool LoadOfflineTable()
	{
		return LoadFile(ONLINE_TYPE);
	}

	// The downloaded data.
	public virtual bool LoadOnlineTable()
	{
		return Read(tableData);
	}

	public virtual void SaveOnlineTable()
	{
		Directory.CreateDirectory(Folder(ONLINE_TYPE));
		File.WriteAllBytes(FilePath(ONLINE_TYPE), tableData);
	}

	private bool LoadFile(int type)
	{
		return File.Exists(FilePath(type)) && Read(File.ReadAllBytes(FilePath(type)));
	}

	private bool Read(byte[] data)
	{
		if (data == null) return false;
		string[] lines = Encoding.UTF8.GetString(data).Split('\n');
		if (lines.Length < 2) return false;
		try
		{
			imageData = Convert.FromBase64String(lines[1].Trim());
		}
		catch (FormatException)
		{
			return false;
		}
		author = lines[0].Trim();
		return true;
	}
}
