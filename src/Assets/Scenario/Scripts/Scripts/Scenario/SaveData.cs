/*
 * Keeps two in-memory progress records and converts them to and from JSON nested under a namespace
 * key. One record is the furthest chapter and paragraph reached, with flags. The other is a resume
 * point with script, page, title, time and flags. Initialize must run first, since it creates both
 * records and the other methods dereference them. While isSkip is set, page changes only move
 * pageOnSkip. Otherwise each page change stamps the title and time and calls Save, which rebuilds
 * jsonString and passes it to the engine's listener when one is set.
 */
using System.Collections.Generic;

namespace ScenarioEngine {
/** エンジン側のセーブデータ（保存はsaveDataListenerの先が行う） */
public static class SaveData
{
	public class System
	{
		public int chapter;
		public int paragraph;
		public Dictionary<string, string> flags = new Dictionary<string, string>();
	}

	public class Autosave
	{
		public int chapter;
		public int paragraph;
		public string script = string.Empty;
		public string title = string.Empty;
		public int page;
		public long time;
		public Dictionary<string, string> flags = new Dictionary<string, string>();
	}

	public static System system {get; private set;}
	public static Autosave autosave {get; private set;}
	public static bool isSkip {get; set;}
	public static int pageOnSkip {get; private set;}
	public static string jsonString {get; private set;}
	private static string saveNamespace;

	public static void Initialize(string ns, string json)
	{
		saveNamespace = ns;
		jsonString = json;
		system = new System();
		autosave = new Autosave();
		isSkip = false;

		// If the namespace key is absent, the freshly created empty records stay. If it is
		// present, every key read below must exist, because a missing key makes the dictionary
		// indexer throw.
		var root = Utility.JsonToDictionary<object>(Utility.DeserializeJson(json));
		if (!root.ContainsKey(ns)) {
			return;
		}
		var data = Utility.JsonToDictionary<object>(root[ns]);
		var s = Utility.JsonToDictionary<object>(data["system"]);
		var a = Utility.JsonToDictionary<object>(data["autosave"]);
		// Numbers go through Convert rather than a cast, so any numeric type the JSON parser
		// produced is accepted.
		system.chapter = global::System.Convert.ToInt32(s["chapter"]);
		system.paragraph = global::System.Convert.ToInt32(s["paragraph"]);
		system.flags = Utility.JsonToDictionary<string>(s["flags"]);
		autosave.chapter = global::System.Convert.ToInt32(a["chapter"]);
		autosave.paragraph = global::System.Convert.ToInt32(a["paragraph"]);
		autosave.script = (string)a["script"];
		autosave.title = (string)a["title"];
		autosave.page = global::System.Convert.ToInt32(a["page"]);
		autosave.time = global::System.Convert.ToInt64(a["time"]);
		autosave.flags = Utility.JsonToDictionary<string>(a["flags"]);
	}

	public static bool HasAutosaveScript()
	{
		return !string.IsNullOrEmpty(autosave.script);
	}

	public static void SetScript(string script, string firstPageText)
	{
		// While skipping, only the skip counter restarts at 1. The autosave keeps its previous
		// script and page, and nothing is saved.
		if (isSkip) {
			pageOnSkip = 1;
			return;
		}
		autosave.script = script;
		autosave.page = 1;
		SetPage(firstPageText);
	}

	public static void ToNextPage(string text)
	{
		if (isSkip) {
			pageOnSkip ++;
			return;
		}
		autosave.page ++;
		SetPage(text);
	}

	public static void SetChapter(int chapter)
	{
		autosave.chapter = chapter;
		// The system record only moves forward. With system.chapter 3, SetChapter(2) leaves it at
		// 3, while SetChapter(4) sets 4 and resets paragraph to 0 so the new chapter's progress
		// starts over.
		if (system.chapter < chapter) {
			system.chapter = chapter;
			system.paragraph = 0;
		}
	}

	public static void SetParagraph(int paragraph)
	{
		autosave.paragraph = paragraph;
		// The comparison uses autosave.chapter, which SetChapter sets, so SetChapter must come
		// first when both change. Paragraphs of an earlier chapter never raise the furthest
		// paragraph.
		if (system.chapter == autosave.chapter && system.paragraph < paragraph) {
			system.paragraph = paragraph;
		}
	}

	public static void Save()
	{
		var s = new Dictionary<string, object>();
		s["chapter"] = system.chapter;
		s["paragraph"] = system.paragraph;
		s["flags"] = system.flags;

		var a = new Dictionary<string, object>();
		a["chapter"] = autosave.chapter;
		a["paragraph"] = autosave.paragraph;
		a["script"] = autosave.script;
		a["title"] = autosave.title;
		a["page"] = autosave.page;
		a["time"] = autosave.time;
		a["flags"] = autosave.flags;

		var data = new Dictionary<string, object>();
		data["system"] = s;
		data["autosave"] = a;
		var root = new Dictionary<string, object>();
		root[saveNamespace] = data;
		// The flags dictionaries are serialized with their contents as they are at this call.
		jsonString = Utility.SerializeJson(root);

		if (ScenarioEngine.saveDataListener != null) {
			ScenarioEngine.saveDataListener.OnSaveDataUpdate(jsonString);
		}
	}

	private static void SetPage(string text)
	{
		autosave.title = text;
		// DateTime ticks of local time, serialized as a long.
		autosave.time = global::System.DateTime.Now.Ticks;
		Save();
	}
}
} // end of namesapce
