/*
 * Do is empty, so running this command has no effect of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin
{
	public class FinishEffect : Plugin
	{
		public FinishEffect(Actor actor) : base(actor) {}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption) {

		}
	}
}
