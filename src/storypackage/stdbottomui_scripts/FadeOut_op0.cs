using UnityEngine;

namespace ScenarioEngine
{
	// 全面をだんだん濃くする
	public class FadeOut_op0 : FadeOutBase {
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
			if( Skip ) return;

			var a = tex.alpha;
			tex.alpha = 0;
			TweenAlpha.Begin(tex.gameObject, twtTime, a);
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
