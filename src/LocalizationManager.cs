/*
 * Serves translated texts from a CSV table loaded on first use, with the chosen language index
 * kept in PlayerPrefs. Each row maps a key to one text per language column, and a lookup falls
 * back to the key itself. Setting Language stores it and notifies OnLanguageChanged listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class LocalizationManager
{
	private const string FILE = "Resources/Localization.csv";
	private const string LANGUAGE_KEY = "Language";

	private static Dictionary<string, string[]> strings;

	public static event Action<int> OnLanguageChanged;

	public static int LanguageCount
	{
		// The Language row acts as the header: its column count is the language count.
		get { return Strings[LANGUAGE_KEY].Length; }
	}

	public static int Language
	{
		// Clamping turns a stored index out of range into the nearest valid language.
		get { return Mathf.Clamp(PlayerPrefs.GetInt(LANGUAGE_KEY, 0), 0, LanguageCount - 1); }
		set
		{
			// Setting the current value again skips the write and the event.
			if (value == Language) return;
			PlayerPrefs.SetInt(LANGUAGE_KEY, value);
			if (OnLanguageChanged != null)
			{
				OnLanguageChanged(value);
			}
		}
	}

	public static string GetStringResource(string key)
	{
		return GetStringResource(key, Language);
	}

	// the key itself when the file has no text for it
	public static string GetStringResource(string key, int language)
	{
		string[] texts;
		// An empty cell is treated like a missing key.
		if (!Strings.TryGetValue(key, out texts) || texts[language] == "")
		{
			Debug.LogWarning("No text for " + key);
			return key;
		}
		return texts[language];
	}

	private static Dictionary<string, string[]> Strings
	{
		get
		{
			if (strings == null)
			{
				strings = new Dictionary<string, string[]>();
				// The table is read once, from the file under the application base directory.
				CSV csv = CSV.Read(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, FILE)));
				foreach (CSV.Row row in csv)
				{
					// The first column is the key, the others are per-language texts: row
					// "Hello,Hello,Hallo" gives key "Hello" and texts ["Hello", "Hallo"].
					string[] texts = new string[row.Count - 1];
					for (int i = 0; i < texts.Length; i++)
					{
						texts[i] = row[i + 1];
					}
					// A repeated key replaces the earlier row.
					strings[row[0]] = texts;
				}
			}
			return strings;
		}
	}
}
