/*
 * Staggered strip cover: strips of 720 by 32 are cloned every 32 pixels down to Height, and each
 * grows from zero height. Their start delays step by Interval, so the strips open from top to
 * bottom.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class FadeOut_op6 : FadeOutBase {
		[SerializeField] UISprite	tex;
		GameObject					texSample;
		[SerializeField] float[]	speed;
		UITweener					tw;
		float						twtTime = 0.1f;

		protected override void OnAwake(){
			var l = Layer.CreateLayer<Layer>();
			l.gameObject.transform.parent = this.transform;
			tex = l.gameObject.AddComponent<UISprite>();
			Utility.AddWhiteAtlas(tex);
			tex.width = 720;
			tex.height = 32;
			tex.pivot = UIWidget.Pivot.TopLeft;
			
			speed = new float[]{1.0f,2.0f,4.0f};
			
			l.x = -50;
			l.y = 50;
			
			texSample = tex.gameObject;
		}

		protected override void action(){
			int i;
			// Height / tex.height is integer division; e.g. Height 960 and twtTime 1 give 30
			// strips, an Interval of about 0.033 and a Duration of about 0.33.
			var	Interval	= twtTime / (Height/tex.height);
			var	Duration	= Interval * 10.0f;
			float	t		= 0;
			
			tex.depth = depth;
			
			// 縦の作成
			for ( i=0; i<Height; i=i+tex.height ) {
				MakeCopy( i, t, Duration );						// 画面サイズに満たない部分
				t += Interval;
			}
			
			// The loop adds one Interval past the last strip; taking it back leaves that strip's
			// delay, so the wait ends as the last strip finishes: 29 × 0.033 + 0.33 ≈ 1.3 seconds.
			t -= Interval;
			if( !Skip ) mActor.StartWaitLoop(t+Duration);
			
			Destroy(texSample);
		}
		
		void MakeCopy( int y, float Deray, float Duration ){
			var spr = Instantiate(texSample) as GameObject;
			spr.transform.parent = this.transform;
			spr.transform.localRotation = Quaternion.identity;
			spr.transform.localScale = new Vector3(1,0,1);
			spr.transform.localPosition = new Vector3(0,-y,0);
			if( Skip ) spr.transform.localScale = new Vector3(1,1,1);
			else {
				tw  = TweenScale.Begin(spr,Duration,new Vector3(1,1,1));
				tw.delay = Deray;
			}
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
			if( (idx >= 0) && (idx < speed.Length) ) twtTime = speed[idx];
		}
	}
}
