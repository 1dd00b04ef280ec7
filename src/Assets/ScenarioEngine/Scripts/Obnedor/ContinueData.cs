/*
 * Holds one resume point: chapter, sub-chapter, script file, page, last text, date text and flags.
 * The three numbers are kept in EntangledInt wrappers. Values change through setSavePosition or
 * copy, and both ask DataManager to write save data after updating. getDictionaryObjects and
 * setDictionaryObjects map the fields to and from a dictionary keyed by property name.
 */
using System;
using ScenarioEngine;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor {
	public class ContinueData : SaveDataBase
	{
		
		private EntangledInt _Chapter;
		private EntangledInt _SubChapter;
		private EntangledInt _Page;
		
		public ContinueData()
		{
			initParameters();
		}
		
		public int Chapter {
			get { return _Chapter.Value; }
			private set { _Chapter.Value = value; }
		}
		
		public int SubChapter {
			get { return _SubChapter.Value; }
			private set { _SubChapter.Value = value; }
		}
		
		public string Filename {
			get; private set;
		}

		public int Page {
			get { return _Page.Value; }
			private set {
				_Page.Value = value;
			}
		}
		
		public string LastText {
			get; private set;
		}
		
		public string DateText {
			get; private set;
		}
		
		public Dictionary<string, string> Flags {
			get; private set;
		}

		public override void initParameters() 
		{
			_Chapter = new EntangledInt();
			_SubChapter = new EntangledInt();
			_Page = new EntangledInt();
			// Defaults are chapter 1, sub-chapter 1 and page 0, which setSavePosition stores as 1.
			// The empty date becomes the current time. This also writes save data if a DataManager
			// exists, even during construction.
			setSavePosition(1, 1, "main/nm_000.txt", 0, "はじめから", string.Empty, new Dictionary<string, string>());
		}
		
		public bool isInitialized()
		{
			// Returns false only while DateText is null or empty.
			if (string.IsNullOrEmpty(DateText)) {return false;}
			return true;
		}
		
		public override Dictionary<string, object> getDictionaryObjects()
		{
			// If the wrappers were never created, initParameters builds them and resets every
			// field to the defaults before reading.
			if (_Chapter == null) {
				initParameters();
			}
			
			var d = new Dictionary<string, object>();
			d["Chapter"] = Chapter;
			d["SubChapter"] = SubChapter;
			d["Filename"] = Filename;
			d["Page"] = Page;
			d["LastText"] = LastText;
			d["DateText"] = DateText;
			d["Flags"] = Flags;
			return d;
		}
		
		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			// All seven keys must be present, or the call changes nothing. Numbers go through
			// ObnedorTools.ToInt, while strings are cast directly, so a non-string value there
			// throws.
			if (dic.ContainsKey("Chapter") &&
				dic.ContainsKey("SubChapter") && 
				dic.ContainsKey("Filename") && 
				dic.ContainsKey("Page") && 
				dic.ContainsKey("LastText") && 
				dic.ContainsKey("DateText") &&
				dic.ContainsKey("Flags")) {
				var flags = new Dictionary<string, string>();
				
				// A Flags value that is not a Dictionary<string, object> yields an empty flag set.
				// Each flag value is cast to string.
				var f = dic["Flags"] as Dictionary<string, object>;
				
				if (f != null) {
					foreach (var kv in f) {
						flags.Add(kv.Key, (string)kv.Value);
					}
				}

				setSavePosition(
					ObnedorTools.ToInt(dic["Chapter"]), 
					ObnedorTools.ToInt(dic["SubChapter"]), 
					(string)dic["Filename"],
					ObnedorTools.ToInt(dic["Page"]),
					(string)dic["LastText"],
					(string)dic["DateText"],
					flags);
			}
		}
		
		public void setSavePosition(int chapter, int subchapter, string filename, int page, string lasttext, string datetext, Dictionary<string, string> flags)
		{
			// Page 0 is stored as 1, so a stored page is never 0.
			if (page == 0) {
				page = 1;
			}
			if (string.IsNullOrEmpty(datetext)) {
				// The invariant culture keeps the slash and colon separators fixed whatever the
				// system locale.
				datetext = DateTime.Now.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			}
			Chapter = chapter;
			SubChapter = subchapter;
			Filename = filename;
			Page = page;
			LastText = lasttext;
			DateText = datetext;
			Flags = flags;

			if (DataManager.GetDataManager() != null) {
				DataManager.GetDataManager().WriteSaveData();
			}
		}

		public void copy(ContinueData cd)
		{
			Chapter = cd.Chapter;
			SubChapter = cd.SubChapter;
			Filename = cd.Filename;
			Page = cd.Page;
			LastText = cd.LastText;
			DateText = cd.DateText;
			var f = new Dictionary<string, string>();
			// The flags are copied into a new dictionary, so later edits to cd's flags do not
			// reach this object.
			foreach (var kv in cd.Flags) {
				f.Add(kv.Key, kv.Value);
			}
			Flags = f;
			// Unlike setSavePosition, this call requires a DataManager to exist.
			DataManager.GetDataManager().WriteSaveData();
		}
	}
	

}
