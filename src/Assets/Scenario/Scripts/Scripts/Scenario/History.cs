/*
 * Keeps a capped list of name and text pairs, filled by persistent pre-listeners on the engine's
 * Actor. Before each PageClear it captures the current text and name layers, and it records the
 * start of each MultiText command.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ScenarioEngine {
public class History : BaseComponent
{

	public struct Item
	{
		public string name;
		public string text;
		
		public Item(string name, string text)
		{
			this.name = name;
			this.text = text;
		}
	}
	
	public List<Item> items = new List<Item>();

	/// <summary>
	/// The engine's actor must already exist when this runs.
	/// </summary>
	public virtual void Initialize()
	{
		Actor actor = Singleton<ScenarioEngine>.instance.actor;
		actor.RegisterPrePlugin("PageClear", SaveOnPageClear, false);
		actor.RegisterPrePlugin("MultiText", SaveOnMultiText, false);
	}

	private void SaveOnPageClear(System.Collections.Generic.Dictionary<string, string> option)
	{
		TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();
		string text = TextInLayer(textLayer);
		
		TextLayer nameLayer = LayerManager.GetCurrentNameLayer<TextLayer>();
		string name = TextInLayer(nameLayer);
		
		bool isSaveOnEmptyText = (!String.IsNullOrEmpty(text));		
		if (!isSaveOnEmptyText) {
			return;
		}
		
		Add(name, text);
	}
	
	private void SaveOnMultiText(System.Collections.Generic.Dictionary<string, string> option)
	{
		if (!global::ScenarioEngine.Plugin.MultiText.IsStart(option)) {
			return;
		}

		Add(string.Empty, option["def"]);	
	}
	
	private void Add(string name, string text)
	{
		// Drops the oldest entry once Setting.historyLength is reached.
		if (items.Count >= Setting.historyLength) {
			items.RemoveAt(0);
		}
		
		items.Add(new Item(name, text));
	}

	/// <summary>
	/// Rebuilds the layer text from character positions: a change in y starts a new line, and so
	/// does a count above numOfLine.
	/// </summary>
	private string TextInLayer(TextLayer layer)
	{
		if (layer.characters.Count == 0) {
			return string.Empty;
		}
		
		string result = string.Empty;
		int numOfLine = Setting.text.numOfLine;
		int count = 0;
		int pos = (int)layer.characters[0].y;
		
		foreach (Character character in layer.characters) {
			int currentPos = (int)character.y;
			
			if (currentPos != pos) {
				result += "\n" + character.chara;
				count = 1;
				pos = currentPos;
			} else {
				if (count > numOfLine) {
					result += "\n" + character.chara;
					count = 1;
					pos = currentPos;
					continue;
				}
				
				result += character.chara;
				count ++;
			}
		}
		
		return result;
	}
}
} // end of namesapce
