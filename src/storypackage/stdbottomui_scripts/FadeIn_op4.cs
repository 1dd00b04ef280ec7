/*
 * Covers the screen height with 16-unit bands handed to ScaleCopy, each shrinking to zero height
 * over twtTime, then destroys the template strip.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// FadeOut_op4 の逆：横帯を細くして開ける
	public class FadeIn_op4 : FadeInBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 16);
		}

		protected override void action(){
			tex.depth = depth;
			// y steps by the strip height, so a Height of 1138 gives y = 0 to 1136, which is 72
			// bands, the last one reaching past the bottom.
			for ( var y=0; y<Height; y=y+tex.height ) {
				ScaleCopy( tex.gameObject, new Vector3(0,-y,0), Vector3.one, new Vector3(1,0,1), twtTime, 0 );
			}
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(tex.gameObject);
		}
	}
}
