using UnityEngine;

namespace ScenarioEngine
{
	// 全面をだんだん薄くする
	public class FadeIn_op0 : FadeInBase {
		UISprite					tex;
		protected float[]			speed = new float[]{0.5f,1.0f,2.0f};
		float						twtTime = 0.1f;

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
