/*
 * Reads the game's data files (maps, scripts, monsters, the "sjis" table) from the data folder
 * that ships with the game, or from the storage folder where the external data was downloaded.
 */
using System.IO;

public static class sysFile
{
	/// <summary>The folder of the data files that ship with the game.</summary>
	public static string data_path = Path.Combine(System.AppContext.BaseDirectory, "data");
	/// <summary>The folder that downloaded data lands in; it is looked at first when set.</summary>
	public static string download_path;

	/// <summary>
	/// The whole file, and its size; an absent file gives an empty buffer and size 0. The flag
	/// tells the Japanese files from the English ones, which the callers name apart already.
	/// </summary>
	public static byte[] fread_buff(string name, out int size, bool japan)
	{
		foreach (var dir in new[] { download_path, data_path })
		{
			if (dir == null) continue;
			var path = Path.Combine(dir, name);
			if (File.Exists(path))
			{
				var data = File.ReadAllBytes(path);
				size = data.Length;
				return data;
			}
		}
		size = 0;
		return new byte[0];
	}
}
