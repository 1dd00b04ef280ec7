/*
 * Builds a full-height cover from horizontal strips. OnAwake makes one 720 by 16 white sprite as a
 * template, and action clones it every 16 pixels down to Height, each clone growing from zero to
 * full vertical scale over twtTime. Unless skipped, the actor waits that long, and the template is
 * destroyed so that only the clones remain.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class FadeOut_op4 : FadeOutBase {
		[SerializeField] UISprite	tex;
		GameObject					texSample;
		[SerializeField] float[]	speed;
		float						twtTime = 0.1f;

		protected override void OnAwake(){
			var l = Layer.CreateLayer<Layer>();
			l.gameObject.transform.parent = this.transform;
			tex = l.gameObject.AddComponent<UISprite>();
			Utility.AddWhiteAtlas(tex);
			tex.width = 720;
			tex.height = 16;
			tex.pivot = UIWidget.Pivot.TopLeft;

			speed = new float[]{0.5f,1.0f,2.0f};

			texSample = tex.gameObject;
		}

		protected override void action(){
			// Depth and colour are set on the template, so they reach the strips only if set
			// before the clones are made.
			tex.depth = depth;

			// 縦の作成
			for ( var y=0; y<Height; y=y+tex.height ) {
				MakeCopy( y, twtTime );						// 画面サイズに満たない部分
			}
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(texSample);
		}

		void MakeCopy( int y, float Duration ){
			var spr = Instantiate(texSample) as GameObject;
			spr.transform.parent = this.transform;
			spr.transform.localRotation = Quaternion.identity;
			spr.transform.localScale = new Vector3(1,0,1);
			spr.transform.localPosition = new Vector3(0,-y,0);
			if( Skip ) spr.transform.localScale = new Vector3(1,1,1);
			else TweenScale.Begin(spr,Duration,new Vector3(1,1,1));
		}

		protected override void initParam ( Actor act )
		{
			this.transform.localPosition = new Vector3(-(Width-640)/2, (Height-960)/2, this.transform.localPosition.z);
		}

		protected override void setColor (ScriptsParameter.Col col)
		{
			tex.color = sp.GetColor(col);
		}

		protected override void setSpeed(int idx)
		{
			// An out-of-range index keeps the current time.
			if( (idx >= 0) && (idx < speed.Length) ) twtTime = speed[idx];
		}
	}
}
