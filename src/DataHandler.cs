using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

public static class DataHandler
{
	/// <summary>
	///   Creates or overwrites a json file based on the passed in object.
	/// </summary>
	public static Task WriteToJson(object obj, string datapath, string dataname)
	{
		// JsonUtility serializes only public and [Serializable] fields; a plain string or number
		// yields an empty object, not its value.
		string json = JsonUtility.ToJson(obj);

		if (!Directory.Exists(datapath))
		{
			Directory.CreateDirectory(datapath);
			DirectoryInfo dirInfo = new DirectoryInfo(datapath);
			// The hidden and read-only flags are set only when the folder is first created here;
			// an existing folder keeps its attributes.
			dirInfo.Attributes = dirInfo.Attributes | FileAttributes.ReadOnly | FileAttributes.Hidden;
		}

		// File.Create truncates any existing file, so a shorter save leaves no trailing text from
		// the old one.
		FileStream fs = File.Create(Path.Combine(datapath, dataname));
		fs.Dispose();
		File.WriteAllText(Path.Combine(datapath, dataname), json);
		return Task.CompletedTask;
	}

	/// <summary>
	///   Loads a struct of type T from a json file.
	/// </summary>
	public static async Task<T> LoadObjectFromJson<T>(string dataloc) where T : struct
	{
		// A missing file returns default(T), which callers cannot tell apart from a saved
		// all-default struct.
		if (!File.Exists(dataloc))
			return default;

		string json = File.ReadAllText(dataloc);
		return JsonUtility.FromJson<T>(json);
	}

	/// <summary>
	/// Gets the names of the files in the dataloc.
	/// </summary>
	/// <returns>A List filled with the file names without the txt</returns>
	public static List<string> GetFileNamesFromLocation(string dataloc, string dataSuffix)
	{
		List<string> files = new List<string>();
		files.AddRange(Directory.GetFiles(dataloc, dataSuffix));

		for (int i = 0; i < files.Count; i++)
		{
			// Strips the folder prefix plus one separator, e.g. "Saves/slot1.txt" with dataloc
			// "Saves" becomes "slot1.txt".
			files[i] = files[i].Remove(0, dataloc.Length + 1);
			// Trims from the end using the suffix length, so the result depends on the pattern
			// passed as dataSuffix matching the file extension.
			files[i] = files[i].Remove(files[i].Length + 1 - dataSuffix.Length);
		}

		return files;
	}
}
