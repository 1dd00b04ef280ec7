/*
 * Covers the screen from the left by growing a clone of the full-screen strip from zero width to
 * full size over twtTime, then destroys the template, leaving the clone.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// 左から右へ覆う
	public class FadeOut_op1 : FadeOutBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 1138);
		}

		protected override void action(){
			tex.width = Width;
			tex.height = Height;
			tex.depth = depth;
			ScaleCopy( tex.gameObject, Vector3.zero, new Vector3(0,1,1), Vector3.one, twtTime, 0 );
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(tex.gameObject);
		}
	}
}
