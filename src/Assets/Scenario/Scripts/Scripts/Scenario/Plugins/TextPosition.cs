/*
 * Parses def as "x,y" and sets the current text layer's absolute base with y negated, so
 * <tp=10,20> gives (10, -20). It also runs on skip, and a def without a comma throws at pos[1].
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class TextPosition : Plugin {
	public TextPosition (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}

	// <tp=x,y> で文字の書き始めの位置を変える（SetName の p= と同じ向き）
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		string[] pos = option["def"].Split(',');
		LayerManager.GetCurrentTextLayer<TextLayer>().SetAbsoluteBase(Convert.ToInt32(pos[0]), -Convert.ToInt32(pos[1]));
	}
}
} // end of namesapce
