using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers of the plugin: base64 strings, files in the app's data folder, and quitting.
/// </summary>
public static class EvmevanUtils
{
	public static string make64(string _s)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(_s));
	}

	public static string get64(string _s64)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(_s64));
	}

	/// <summary>
	/// Reads the file named by the key. A missing file is created empty and read as such: true with
	/// null data. False means the file is missing and could not be made, or could not be read.
	/// </summary>
	public static bool ReadFromFile(string _key, out byte[] _data)
	{
		_data = null;
		string path = Path.Combine(Application.persistentDataPath, _key);
		try
		{
			if (!File.Exists(path))
			{
				SaveToFile(_key, new byte[0]);
			}
			byte[] bytes = File.ReadAllBytes(path);
			if (bytes.Length > 0)
				_data = bytes;

			return true;
		}
		catch (Exception e)
		{
			Debug.LogWarning("ReadFromFile " + _key + ": " + e.Message);
			return false;
		}
	}

	public static void SaveToFile(string _key, byte[] _data)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, _key), _data);
	}

	public static void QuitApplication()
	{
		Application.Quit();
	}
}
