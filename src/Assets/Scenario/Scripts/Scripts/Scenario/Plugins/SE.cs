/*
 * Plays the def sound through SEPlayer only when played; while skipping, the inherited empty Skip
 * leaves it silent.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class SE : Plugin {
	public SE (Actor actor) : base(actor)
	{
	}

	// <se=名前> で鳴らす。</se> は一回鳴らしなので何もしない
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		if (!option["sourceCommand"].Contains("/")) {
			SEPlayer.Play(option["def"]);
		}
	}
}
} // end of namesapce
