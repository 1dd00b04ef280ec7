/*
 * Sets a global flag to "1" named after the autosave script. For "ch1_007.txt" with num 2 the name
 * is "_pass_ch1_007_2", and without num it is "_pass_ch1_007". The script name must contain a dot.
 * The GLOBAL key sends the update to the system flags.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class FilenameFlag : FlagController
	{
		public const string PREFFIX = "_pass_";
		public FilenameFlag(Actor actor) : base(actor) {}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			var num = string.Empty;
			if( option.ContainsKey("num") ) {
				num = "_" + option["num"];
			}
			var filename = SaveData.autosave.script;
			var name = PREFFIX + filename.Substring(0, filename.LastIndexOf(".")) + num;

			var tmp = new Dictionary<string,string>();
			tmp.Add("def" , name);
			tmp.Add("op"  , EQUAL);
			tmp.Add("v"   , "1"   );
			tmp.Add(GLOBAL,string.Empty);

			base.Do(tmp, systemOption);
		}
	}
}
