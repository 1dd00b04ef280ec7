/*
 * Sets StateController.textColor from def, either a key in Setting.color or an "r,g,b" string; a
 * closing tag, found by a slash in sourceCommand, uses Setting.color's first entry. It also runs
 * on skip, so the colour stays current.
 */
using System.Linq;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class TextColor : Plugin {
	public TextColor (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}

	// <tc=色名|r,g,b> で文字色を変える。</tc> で元の色に戻す
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		if (option["sourceCommand"].Contains("/")) {
			StateController.textColor = Setting.color.First().Value;
			return;
		}
		string color = option["def"];
		if (Setting.color.ContainsKey(color)) {
			StateController.textColor = Setting.color[color];
		} else {
			StateController.textColor = Utility.CreateColorFromCammaString(color);
		}
	}
}
} // end of namesapce
