/*
 * Static scenario state: text and name colours, the text-skip flag, the per-character interval
 * read from Setting.text, and the texture name last set for each layer. CreateCharacters makes one
 * Character per UTF-16 char, using Setting.text's size and cell sizes and either the current text
 * colour or the colour given.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine {
public static class StateController
{
	// レイヤーごとに今表示しているテクスチャ名（シーンを読み直すとレイヤーも新しくなる）
	private static Dictionary<Layer, string> textureNames = new Dictionary<Layer, string>();

	public static Color nameColor {get; set;}
	public static Color textColor {get; set;}
	public static bool isTextSkip {get; set;}

	/** 1文字あたりの秒数 */
	public static float interval {
		get {return Setting.text.interval;}
	}

	public static void SetTextureName(string layerName, string filename)
	{
		// The key is the Layer object found by name at call time, and EqualTextureName is false
		// for any layer with no recorded name.
		textureNames[LayerManager.GetLayer<Layer>(layerName)] = filename;
	}

	public static bool EqualTextureName(string layerName, string filename)
	{
		string name;
		return textureNames.TryGetValue(LayerManager.GetLayer<Layer>(layerName), out name) && name == filename;
	}

	public static List<Character> CreateCharacters(string text)
	{
		return CreateCharacters(text, textColor);
	}

	public static List<Character> CreateCharacters(string text, Color color)
	{
		List<Character> characters = new List<Character>();
		foreach (char c in text) {
			characters.Add(Character.Create(c.ToString(), Setting.text.size, Setting.text.cellWidth, Setting.text.cellHeight, false, color));
		}
		return characters;
	}
}
} // end of namesapce
