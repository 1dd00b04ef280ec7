/*
 * Opens the screen one 32-unit band at a time from the top. Each band starts shrinking one
 * Interval after the band above and takes ten Intervals to finish.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// FadeOut_op6 の逆：上の帯から順に細くして開ける
	public class FadeIn_op6 : FadeInBase {
		protected override void OnAwake(){
			tex = CreateStrip(720, 32);
			speed = new float[]{1.0f,2.0f,4.0f};
		}

		protected override void action(){
			// Height / tex.height is integer division. With twtTime 1 and Height 1138, 1138 / 32 =
			// 35, so Interval is about 0.029 and Duration about 0.29.
			var	Interval	= twtTime / (Height/tex.height);
			var	Duration	= Interval * 10.0f;
			float	t		= 0;

			tex.depth = depth;
			for ( var y=0; y<Height; y=y+tex.height ) {
				ScaleCopy( tex.gameObject, new Vector3(0,-y,0), Vector3.one, new Vector3(1,0,1), Duration, t );
				t += Interval;
			}
			// The loop added one Interval past the last band's delay, so that step is undone
			// before Duration is added to give the total wait.
			t -= Interval;
			if( !Skip ) mActor.StartWaitLoop(t+Duration);
			Destroy(tex.gameObject);
		}
	}
}
