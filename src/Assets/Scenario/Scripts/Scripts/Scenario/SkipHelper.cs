/*
 * Static store filled while skipping: text entries per text layer in the order added, the newest
 * texture name per layer name, and an active flag per layer name. ScrollFade writes a name in Skip
 * and compares it in OnSkipFinish. PageClear's Skip calls ClearText, which drops the text of every
 * layer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine {
/** スキップ中に集めた最後の状態（スキップ終了時に描き直す） */
public static class SkipHelper
{
	public class TextInfo
	{
		public string text;
		public Color color;
		public Color background;
		public Color underline;
	}

	private static Dictionary<TextLayer, List<TextInfo>> texts = new Dictionary<TextLayer, List<TextInfo>>();
	private static Dictionary<string, string> newestTextures = new Dictionary<string, string>();
	private static Dictionary<string, bool> activeTextures = new Dictionary<string, bool>();

	public static void AddText(TextLayer layer, string text, Color color)
	{
		// Fills in Character's default background and underline colours.
		AddText(layer, text, color, Character.DEFAULT_BACKGROUND, Character.DEFAULT_UNDERLINE);
	}

	public static void AddText(TextLayer layer, string text, Color color, Color background, Color underline)
	{
		if (!texts.ContainsKey(layer)) {
			texts[layer] = new List<TextInfo>();
		}
		texts[layer].Add(new TextInfo {text = text, color = color, background = background, underline = underline});
	}

	public static Dictionary<TextLayer, List<TextInfo>> AllText()
	{
		return texts;
	}

	public static void ClearText()
	{
		texts.Clear();
	}

	public static void SetNewestTexture(string layer, string filename)
	{
		newestTextures[layer] = filename;
	}

	public static string NewestTexture(string layer)
	{
		// A layer never set gives string.Empty rather than null.
		return newestTextures.ContainsKey(layer) ? newestTextures[layer] : string.Empty;
	}

	public static void ActivateTexture(string layer)
	{
		activeTextures[layer] = true;
	}

	public static void DeactivateTexture(string layer)
	{
		activeTextures[layer] = false;
	}

	public static bool IsActiveTexture(string layer)
	{
		// A layer never set counts as inactive.
		return activeTextures.ContainsKey(layer) && activeTextures[layer];
	}
}
} // end of namesapce
