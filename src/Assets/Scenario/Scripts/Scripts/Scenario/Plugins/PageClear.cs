/*
 * Clears the current text layer and copies the actor's forced-skip flag into StateController;
 * while skipping it only empties SkipHelper's collected text.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class PageClear : Plugin {
	public PageClear (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		SkipHelper.ClearText();
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		StateController.isTextSkip = actor.isForceTextSkip;
		LayerManager.GetCurrentTextLayer<TextLayer>().Clear();
	}
}
} // end of namesapce
