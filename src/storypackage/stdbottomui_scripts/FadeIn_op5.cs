/*
 * Opens the screen as a grid. 16-unit rows down the height shrink to zero height while 16-unit
 * columns across the width shrink to zero width, all over twtTime. Both template strips are
 * destroyed afterwards.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// FadeOut_op5 の逆：縦横の帯を細くして開ける
	public class FadeIn_op5 : FadeInBase {
		UISprite					tex1;
		UISprite					tex2;

		protected override void OnAwake(){
			tex1 = CreateStrip(720, 16);
			tex2 = CreateStrip(16, 1138);
		}

		protected override void action(){
			tex1.depth = depth;
			tex2.depth = depth;
			for ( var y=0; y<Height; y=y+tex1.height ) {
				ScaleCopy( tex1.gameObject, new Vector3(0,-y,0), Vector3.one, new Vector3(1,0,1), twtTime, 0 );
			}
			// The columns step along positive x with the same duration as the rows, so both
			// directions close together.
			for ( var x=0; x<Width; x=x+tex2.width ) {
				ScaleCopy( tex2.gameObject, new Vector3(x,0,0), Vector3.one, new Vector3(0,1,1), twtTime, 0 );
			}
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(tex1.gameObject);
			Destroy(tex2.gameObject);
		}

		/// <summary>
		/// Overridden because this class keeps its own two strips and never assigns tex, so each
		/// strip is coloured here.
		/// </summary>
		protected override void setColor (ScriptsParameter.Col col)
		{
			tex1.color = sp.GetColor(col);
			tex2.color = sp.GetColor(col);
		}
	}
}
