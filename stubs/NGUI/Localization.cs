// Stands in for NGUI's Localization: key → text of the current language, from Resources/Localization (CSV) if present.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static string mLanguage;

	public static List<EventDelegate> onLocalize = new List<EventDelegate>();

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { Load(); if (mLanguage == null && mLanguages != null && mLanguages.Length > 0) mLanguage = mLanguages[0]; return mLanguage; }
		set { mLanguage = value; EventDelegate.Execute(onLocalize); }
	}

	// First row: "KEY,Lang1,Lang2..."; then "key,text1,text2...".
	static void Load ()
	{
		if (mDictionary != null) return;
		mDictionary = new Dictionary<string, string[]>();
		TextAsset ta = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (ta == null) return;
		string[] lines = ta.text.Replace("\r", "").Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			if (lines[i].Length == 0) continue;
			// Cells are split at every comma with no quote handling, unlike NGUI, which reads
			// quoted CSV cells that may contain commas.
			string[] cells = lines[i].Split(',');
			if (mLanguages == null) { mLanguages = new string[cells.Length - 1]; System.Array.Copy(cells, 1, mLanguages, 0, mLanguages.Length); continue; }
			string[] values = new string[cells.Length - 1];
			System.Array.Copy(cells, 1, values, 0, values.Length);
			mDictionary[cells[0]] = values;
		}
	}
}
