/*
 * Calls SaveData.Save when played; while skipping, the inherited empty Skip saves nothing.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class Save : Plugin {
	public Save (Actor actor) : base(actor)
	{
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		SaveData.Save();
	}
}
} // end of namesapce
