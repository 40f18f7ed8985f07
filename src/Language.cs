/*
 * Holds one loaded table of texts read from language/name.txt under FM.appdatapath. LoadLanguage
 * swaps in a new table only when the file exists; otherwise it keeps the old table and returns
 * false. GetText returns an empty string for any unknown key. The two-argument form rereads its
 * file on each call and leaves the loaded table alone.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public static class Language
{
	public static bool isLoaded;
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static bool LoadLanguage(string name)
	{
		Dictionary<string, string> loaded = ReadLanguageFile(name);
		if (loaded == null)
		{
			return false;
		}
		texts = loaded;
		isLoaded = true;
		return true;
	}

	public static string GetText(string key)
	{
		string text;
		if (texts.TryGetValue(key, out text))
		{
			return text;
		}
		return String.Empty;
	}

	public static string GetText(string language, string key)
	{
		Dictionary<string, string> file = ReadLanguageFile(language);
		string text;
		if (file != null && file.TryGetValue(key, out text))
		{
			return text;
		}
		return String.Empty;
	}

	public static string[] LoadQualitySettings()
	{
		string[] names = new string[QualitySettings.names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Keys are quality_ plus the lowercased level name, so a level named High looks up
			// quality_high.
			names[i] = GetText("quality_" + QualitySettings.names[i].ToLower());
		}
		return names;
	}

	// key=value lines, split at the first '='; null when the file does not exist
	private static Dictionary<string, string> ReadLanguageFile(string name)
	{
		string path = FM.appdatapath + "/language/" + name + ".txt";
		if (!File.Exists(path))
		{
			return null;
		}
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(path))
		{
			int index = line.IndexOf('=');
			if (index >= 0)
			{
				// A later line with the same key overwrites an earlier one, and lines with no '='
				// are skipped.
				result[line.Substring(0, index)] = line.Substring(index + 1);
			}
		}
		return result;
	}
}
