/*
 * Sizes a full-screen strip and tweens its alpha to 0 over twtTime while the scenario waits; with
 * Skip set, the alpha is zeroed at once.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// 全面をだんだん薄くする
	public class FadeIn_op0 : FadeInBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 1138);
		}

		protected override void action(){
			tex.width = Width;
			tex.height = Height;
			tex.depth = depth;
			if( Skip ) {
				tex.alpha = 0;
				return;
			}
			TweenAlpha.Begin(tex.gameObject, twtTime, 0);
			mActor.StartWaitLoop(twtTime);
		}
	}
}
