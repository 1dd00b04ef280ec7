/*
 * Fades a full-screen strip in. The alpha the strip holds when action runs is remembered, reset to
 * 0 and tweened back over twtTime while the scenario waits; with Skip it keeps that alpha
 * immediately.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// 全面をだんだん濃くする
	public class FadeOut_op0 : FadeOutBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 1138);
		}

		protected override void action(){
			tex.width = Width;
			tex.height = Height;
			tex.depth = depth;
			if( Skip ) return;

			var a = tex.alpha;
			tex.alpha = 0;
			TweenAlpha.Begin(tex.gameObject, twtTime, a);
			mActor.StartWaitLoop(twtTime);
		}
	}
}
