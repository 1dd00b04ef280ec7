/*
 * Looks up the named entry in Setting.textSet, using DEFAULT_KEY when def is absent, and makes its
 * text layer and name layer current. It also runs on skip, so later text goes to the right layers.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class TextSet : Plugin {
	public TextSet (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}

	// <ts=名前> で Setting.textSet の文字・名前レイヤーに切り替える（名前なしは "def"）
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		string name = option.ContainsKey("def") ? option["def"] : Setting.DEFAULT_KEY;
		Setting.TextSet textSet = Setting.textSet[name];
		LayerManager.SetCurrentTextLayer(textSet.textLayer);
		LayerManager.SetCurrentNameLayer(textSet.nameLayer);
	}
}
} // end of namesapce
