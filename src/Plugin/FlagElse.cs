/*
 * Marks the else point; DoIfElse reads its place in the token stream, and Do itself does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class FlagElse : Plugin
	{
		public FlagElse(Actor actor) : base(actor) { }

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
		}
	}
}
