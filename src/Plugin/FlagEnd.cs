/*
 * Closes a flag block; DoIfElse counts these tokens, and when run Do does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class FlagEnd : Plugin
	{
		public FlagEnd(Actor actor) : base(actor) { }

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
		}
	}
}
