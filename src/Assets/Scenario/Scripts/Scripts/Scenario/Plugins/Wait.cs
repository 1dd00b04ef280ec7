/*
 * Waits def milliseconds through StartWaitLoop after converting to seconds, so <w=1500> waits 1.5
 * s; while skipping it does nothing.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class Wait : Plugin {
	public Wait (Actor actor) : base(actor)
	{
	}

	// <w=ミリ秒>
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		actor.StartWaitLoop(Convert.ToInt32(option["def"]) / 1000.0f);
	}
}
} // end of namesapce
