using UnityEngine;

namespace ScenarioEngine
{
	// 右から左へ開ける
	public class FadeIn_op1 : FadeInBase {
		UISprite					tex;
		float[]						speed = new float[]{0.5f,1.0f,2.0f};
		float						twtTime = 0.1f;

		protected override void OnAwake(){
			tex = CreateStrip(720, 1138);
		}

		protected override void action(){
			tex.width = Width;
			tex.height = Height;
			tex.depth = depth;
			ScaleCopy( tex.gameObject, Vector3.zero, Vector3.one, new Vector3(0,1,1), twtTime, 0 );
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
