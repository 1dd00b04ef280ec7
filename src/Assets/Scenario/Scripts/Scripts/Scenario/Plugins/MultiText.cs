/*
 * Shows and removes text on one TextLayer per id. Do treats a tag whose source command has no
 * slash as a start tag. GetLayer builds each id's layer once and keeps it in layers, so every
 * later tag with that id clears and reuses it. Skip simply runs Do.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin {
// <d=文字 id=番号 p=x|c,y op=0|1 d=ミリ秒> で番号ごとに文字を出し、</d=0|1 id=番号 d=ミリ秒> で消す（1はフェード）
public class MultiText : Plugin {
	private Dictionary<string, TextLayer> layers = new Dictionary<string, TextLayer>();

	public MultiText (Actor actor) : base(actor)
	{
	}

	public static bool IsStart (Dictionary<string, string> option)
	{
		return !option["sourceCommand"].Contains("/");
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		TextLayer layer = GetLayer(option.ContainsKey("id") ? option["id"] : "0");
		// Converts milliseconds to seconds, so d=1500 gives 1.5. Jumping to a save page forces 0,
		// so nothing fades.
		float duration = option.ContainsKey("d") && !systemOption.isSkipToSavePage ? Convert.ToInt32(option["d"]) / 1000.0f : 0f;

		if (!IsStart(option)) {
			if (option["def"] == "1" && duration > 0f) {
				TweenAlpha tween = TweenAlpha.Begin(layer.gameObject, duration, 0f);
				Utility.Delay(duration, () => {
					if (tween.to == 0f) {	// その間に出し直された文字は消さない
						layer.Clear();
					}
				});
			} else {
				layer.Clear();
			}
			return;
		}

		layer.Clear();
		List<Character> characters = StateController.CreateCharacters(option["def"]);
		if (option.ContainsKey("p")) {
			string[] pos = option["p"].Split(',');
			float width = 0;
			foreach (Character c in characters) {
				width += c.cellWidth;
			}
			// c centres the line: a Setting.width of 720 with text 200 wide gives x = 260.
			layer.x = pos[0] == "c" ? (Setting.width - width) / 2 : Convert.ToInt32(pos[0]);
			layer.y = -Convert.ToInt32(pos[1]);
		}
		layer.AppendLeft(characters);

		bool isFade = option.ContainsKey("op") && option["op"] == "1" && duration > 0f;
		layer.GetComponent<UIWidget>().alpha = isFade ? 0f : 1f;
		// Begin reuses the layer's TweenAlpha, so its target turns back to 1. A pending fade-out's
		// delayed Clear then sees to != 0 and keeps the new text.
		TweenAlpha.Begin(layer.gameObject, isFade ? duration : 0f, 1f);
	}

	// 番号ごとの文字レイヤー（文字は使い回しなので消さずに Clear する）
	private TextLayer GetLayer (string id)
	{
		if (!layers.ContainsKey(id)) {
			TextLayer layer = Layer.CreateLayer<TextLayer>("MultiText" + id);
			layer.gameObject.AddComponent<UIWidget>();
			LayerManager.GetRootLayer().AddChild(layer);
			layer.Initialize(Setting.width, Setting.height);
			layer.z = LayerManager.GetCurrentTextLayer<TextLayer>().z;
			layers[id] = layer;
		}
		return layers[id];
	}
}
} // end of namesapce
