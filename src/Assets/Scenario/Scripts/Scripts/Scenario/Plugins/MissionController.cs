/*
 * Pauses script analysis and opens the UseCrystal popup under the root layer, with need taken from
 * the tag's def value; analysis resumes only when the popup calls its restart callback.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
// サファイアの扉: <mission=必要数> で止めて、UseCrystalOperation に払うかを聞く
public class MissionController : Plugin {
	public MissionController (Actor actor): base(actor)
	{
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		actor.StopAnalyze();

		Obnedor.UseCrystalOperation useCrystalOperation = Utility.InstantiatePrefabFromResource<Obnedor.UseCrystalOperation>("Prefabs/Popup/UseCrystal", LayerManager.GetRootLayer().gameObject);
		useCrystalOperation.need = Convert.ToInt32(option["def"]);
		useCrystalOperation.SetRestartCallBack(() => {
			actor.StartAnalyze();
		});
	}
}
} // end of namesapce
