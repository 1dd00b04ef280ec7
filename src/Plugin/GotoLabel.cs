/*
 * Jumps forward to a label. A GotoLabel command whose sourceCommand contains "/" is the label
 * itself and does nothing. Any other one takes tokens from the actor batch by batch until it
 * reaches a label command with the same def, and those tokens are never put back. If an End token
 * comes first, it is reinserted so that the script still ends. When def is absent, the label from
 * the previous call is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ScenarioEngine.Plugin
{
	public class GotoLabel : Plugin
	{
		public GotoLabel(Actor actor) : base(actor) {
			label = string.Empty;
		}

		private string label;
		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			Do(option, systemOption);
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{

			if( option.ContainsKey("def") ) {
				label = option["def"];
			}

			if( option["sourceCommand"].Contains("/") ) {
				return;
			}

			var list = new List<Parser.Token>();

			while( true ) {
				var tmpList = actor.GetNextTokensUntilTargetCommandWithChange("GotoLabel");

				list = Enumerable.Concat(list, tmpList).ToList();

				var last = tmpList.Last();

				// Puts the End token back so that it still runs after the search fails.
				if( last.type == Parser.TokenType.End ) {
					var rest = new List<Parser.Token>();
					rest.Add(last);
					actor.InsertTokensNext(rest);
					break;
				}

				string def;
				if( last.option.ContainsKey("def") ) {
					def = last.option["def"];
				}
				else {
					def = string.Empty;
				}

				if( def == label && last.option["sourceCommand"].Contains("/") ) {
					break;
				}
			}
		}

	}
}
