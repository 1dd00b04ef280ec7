/*
 * Hands the def value to actor.NextScript both when played and when skipped, so a skip still
 * switches scripts.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class NextScript : Plugin {
	public NextScript (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		Do(option, systemOption);
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		actor.NextScript(option["def"]);
	}
}
} // end of namesapce
