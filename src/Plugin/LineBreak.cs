/*
 * Ends the current text line. During play it forces the next line on the continuous text layer.
 * While skipping it appends "\n" in white through SkipHelper instead, and OnSkipFinish then does
 * nothing.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class LineBreak : Plugin
	{
		public LineBreak(Actor actor) : base(actor) { }

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			SkipHelper.AddText(LayerManager.GetCurrentTextLayer<TextLayer>(), "\n", UnityEngine.Color.white );
		}

		public override void OnSkipFinish() {
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			var layer = LayerManager.GetCurrentTextLayer<ContinuousTextLayer>();
			layer.ForceNextLine();
		}
	}
}
