using UnityEngine;

namespace ScenarioEngine
{
	// FadeOut_op4 の逆：横帯を細くして開ける
	public class FadeIn_op4 : FadeInBase {
		UISprite					tex;
		float[]						speed = new float[]{0.5f,1.0f,2.0f};
		float						twtTime = 0.1f;

		protected override void OnAwake(){
			tex = CreateStrip(720, 16);
		}

		protected override void action(){
			tex.depth = depth;
			for ( var y=0; y<Height; y=y+tex.height ) {
				ScaleCopy( tex.gameObject, new Vector3(0,-y,0), Vector3.one, new Vector3(1,0,1), twtTime, 0 );
			}
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(tex.gameObject);
		}

		protected override void setColor (ScriptsParameter.Col col)
		{
			tex.color = sp.GetColor(col);
		}

		protected override void setSpeed(int idx)
		{
			if( (idx >= 0) && (idx < speed.Length) ) twtTime = speed[idx];
		}
	}
}
