/*
 * Chooses system flags if the "global" key is present and autosave flags otherwise, then applies
 * the flag update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class FlagController : FlagBase
	{
		public FlagController(Actor actor) : base(actor) { }

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			Dictionary<string, string> flg = null;
			if( option.ContainsKey(GLOBAL) ) {
				flg = SaveData.system.flags;
			}
			else {
				flg = SaveData.autosave.flags;
			}
			Update(option, systemOption, flg);
		}
	}
}
