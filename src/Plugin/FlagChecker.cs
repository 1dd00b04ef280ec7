/*
 * Uses the system flags when the option has the "global" key and the autosave flags otherwise,
 * then selects an if/else branch. Skip runs the same code, so branches are also resolved while
 * skipping.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class FlagChecker : FlagBase
	{

		public FlagChecker(Actor actor) : base(actor) { }

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			Do(option, systemOption);
		}


		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{

			Dictionary<string, string> flg = null;
			if( option.ContainsKey(GLOBAL) ) {
				flg = SaveData.system.flags;
			}
			else {
				flg = SaveData.autosave.flags;
			}

			DoIfElse(option, systemOption, flg);
		}
	}
}
