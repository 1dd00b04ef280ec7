/*
 * Passes the command's whole option dictionary to ScenarioEngine.externalCommandListener during
 * play and during skip. With no listener registered, the command does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class ExternalCommand : Plugin
	{
		public ExternalCommand(Actor actor) : base(actor) { }

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			Do(option, systemOption);
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			if( ScenarioEngine.externalCommandListener != null ) {
				ScenarioEngine.externalCommandListener.OnExternalCommand(option);
			}
		}
	}
}
