/*
 * Records chapter checkpoints in the system flags behind a confirmation popup. The flag is HEADER
 * plus 'def', or HEADER plus the script name without its extension when auto is 'filename'
 * (ch01.txt gives _se_cp_ch01), else HEADER alone. If the flag equals the last recorded one,
 * nothing happens. Otherwise the actor pauses until the popup's restart callback, and the flag
 * callback saves any flag other than HEADER alone. Skip does nothing, so no popup appears while
 * skipping.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class ChapterController : Plugin {
	public const string HEADER = "_se_cp_";
	private const string VALUE = "1";
	private const string LAST = "_last_se_cp_";
	
	public ChapterController (Actor actor): base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		string flagName;
		if (option.ContainsKey("def")) {
			flagName = HEADER + option["def"];
		} else if (option.ContainsKey("auto")) {
			if (option["auto"] == "filename") {
				string scriptName = actor.getCurrentScriptFilename();
				int extensionIndex = scriptName.LastIndexOf('.');
				if (extensionIndex >= 0) {
					scriptName = scriptName.Substring(0, extensionIndex);
				}
				flagName = HEADER + scriptName;
			} else {
				flagName = HEADER;
			}
		} else {
			flagName = HEADER;
		}
		Debugger.Log("flagName : " + flagName); 
		
		Dictionary<string, string> flags = SaveData.system.flags;
		if (flags.ContainsKey(LAST) && flags[LAST] == flagName) {
			return;
		}
		
		actor.StopAnalyze();
		Action flagCallback = () => {
			if (!flagName.Equals (HEADER)) {
				flags[flagName] = VALUE;
				flags[LAST] = flagName;

				SaveData.Save();
			}
		};
		
		Action callback = () => {
			actor.StartAnalyze();	
		};

		Obnedor.UseWingOperation useWingOperation = Utility.InstantiatePrefabFromResource<Obnedor.UseWingOperation>("Prefabs/Popup/UseWing", LayerManager.GetRootLayer().gameObject);
		useWingOperation.SetRestartCallBack(callback);
		useWingOperation.SetFlagCallback (flagCallback);
	}
}
} // end of namesapce
