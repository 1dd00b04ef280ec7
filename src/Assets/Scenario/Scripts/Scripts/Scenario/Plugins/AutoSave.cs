/*
 * Moves the save data to the next page, storing the 'def' option as its text, or else the text of
 * the coming page; it runs the same way while skipping.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class AutoSave : Plugin {
	public AutoSave (Actor actor) : base(actor)
	{
	}
	
	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}
	
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		string text = string.Empty;
		
		if (option.ContainsKey("def")) {
			text = option["def"];
		} else {
			text = actor.GetNextPageString();
		}
		
		SaveData.ToNextPage(text);
	}
}
} // end of namesapce
