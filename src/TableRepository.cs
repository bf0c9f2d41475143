/*
 * Each list comes from PinballTable.Folder for its type: the .pinb files' names without extension,
 * in ordinal order, so "Zed" sorts before "alpha"; a missing folder gives an empty array rather
 * than an exception.
 */
using System;
using System.IO;
using System.Linq;

// The names of the table files in each folder, without extension, sorted.
public class TableRepository
{
	public virtual string[] GetOriginalTableList()
	{
		return List(PinballTable.ORIGINAL_TYPE);
	}

	public virtual string[] GetCustomTableList()
	{
		return List(PinballTable.CUSTOM_TYPE);
	}

	public virtual string[] GetOnlineTableList()
	{
		return List(PinballTable.ONLINE_TYPE);
	}

	private static string[] List(int type)
	{
		string folder = PinballTable.Folder(type);
		if (!Directory.Exists(folder)) return new string[0];
		return Directory.GetFiles(folder, "*.pinb").Select(Path.GetFileNameWithoutExtension).OrderBy(name => name, StringComparer.Ordinal).ToArray();
	}
}
