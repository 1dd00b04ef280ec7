/*
 * Jumps to the next numbered script. It takes the current script name, drops the extension and
 * splits off everything up to the first underscore as a prefix. Then it adds one to the rest and
 * pads it to three digits, so "ch1_007.txt" becomes "ch1_008.txt" and 999 becomes 1000. Skip calls
 * Do, so the jump also happens while skipping.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class End : Plugin
	{
		public End(Actor actor) : base(actor) { }

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			Do( option, systemOption );
		}
		public override void OnSkipFinish(){
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			var filename       = actor.getCurrentScriptFilename();
			var prifix         = string.Empty;
			var pointIndexOf   = filename.LastIndexOf('.');
			if(pointIndexOf >= 0) {
				filename = filename.Substring(0,pointIndexOf);
			}
			var separatorIndex = filename.IndexOf('_');
			if(separatorIndex >= 0) {
				prifix = filename.Substring(0,separatorIndex+1);
				filename = filename.Substring(separatorIndex+1);
			}
			var intValue = ObnedorTools.CheckToInt(filename, 0) + 1;
			filename = prifix + string.Format("{0:D3}",intValue) + ".txt";

			actor.NextScript(filename);
		}
	}
}
