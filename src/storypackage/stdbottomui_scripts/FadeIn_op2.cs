/*
 * Gives the full-screen strip to ScaleCopy at the origin, scaling it from full size to zero height
 * over twtTime. The scenario waits that long unless skipping, and the strip itself is destroyed
 * afterwards.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// 下から上へ開ける
	public class FadeIn_op2 : FadeInBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 1138);
		}

		protected override void action(){
			tex.width = Width;
			tex.height = Height;
			tex.depth = depth;
			ScaleCopy( tex.gameObject, Vector3.zero, Vector3.one, new Vector3(1,0,1), twtTime, 0 );
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(tex.gameObject);
		}
	}
}
