/*
 * Builds a strip cover by growing two grids at once. Horizontal strips of 720 by 16 are placed
 * every 16 pixels down and scaled up from zero height. Vertical strips of 16 by 1138 are placed
 * every 16 pixels across and scaled up from zero width. All the tweens start together and last
 * twtTime, so unless skipped the actor waits just that long, and both templates are destroyed
 * after cloning.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class FadeOut_op5 : FadeOutBase {
		[SerializeField] UISprite	tex1;
		[SerializeField] UISprite	tex2;
		GameObject					texSample1;
		GameObject					texSample2;
		[SerializeField] float[]	speed;
		float						twtTime = 0.1f;

		protected override void OnAwake()
		{
			var l1 = Layer.CreateLayer<Layer>();
			l1.gameObject.transform.parent = this.transform;
			tex1 = l1.gameObject.AddComponent<UISprite>();
			Utility.AddWhiteAtlas(tex1);
			tex1.width = 720;
			tex1.height = 16;
			tex1.pivot = UIWidget.Pivot.TopLeft;

			var l2 = Layer.CreateLayer<Layer>();
			l2.gameObject.transform.parent = this.transform;
			tex2 = l2.gameObject.AddComponent<UISprite>();
			Utility.AddWhiteAtlas(tex2);
			tex2.width = 16;
			tex2.height = 1138;
			tex2.pivot = UIWidget.Pivot.TopLeft;
			
			speed = new float[]{0.5f,1.0f,2.0f};
			
			texSample1 = tex1.gameObject;
			texSample2 = tex2.gameObject;
		}

		protected override void action()
		{
			tex1.depth = depth;
			tex2.depth = depth;
			
			// 縦の作成
			for ( var y=0; y<Height; y=y+tex1.height ) {
				MakeCopy1( y, twtTime );						// 画面サイズに満たない部分
			}
			// 横の作成
			for ( var x=0; x<Width; x=x+tex2.width ) {
				MakeCopy2( x, twtTime );
			}
			
			if( !Skip ) mActor.StartWaitLoop(twtTime);
			Destroy(texSample1);
			Destroy(texSample2);
		}

		void MakeCopy1( int y, float Duration ){
			var spr = Instantiate(texSample1) as GameObject;
			spr.transform.parent = this.transform;
			spr.transform.localRotation = Quaternion.identity;
			spr.transform.localScale = new Vector3(1,0,1);
			spr.transform.localPosition = new Vector3(0,-y,0);
			if( Skip ) spr.transform.localScale = new Vector3(1,1,1);
			else TweenScale.Begin(spr,Duration,new Vector3(1,1,1));
		}
		
		void MakeCopy2( int x, float Duration ){
			var spr = Instantiate(texSample2) as GameObject;
			spr.transform.parent = this.transform;
			spr.transform.localRotation = Quaternion.identity;
			// Only x starts at zero, so each column widens while its height is full from the
			// start, anchored at its left edge by the top-left pivot.
			spr.transform.localScale = new Vector3(0,1,1);
			spr.transform.localPosition = new Vector3(x,0,0);
			if( Skip ) spr.transform.localScale = new Vector3(1,1,1);
			else TweenScale.Begin(spr,Duration,new Vector3(1,1,1));
		}

		protected override void initParam ( Actor act )
		{
			this.transform.localPosition = new Vector3(-(Width-640)/2, (Height-960)/2, this.transform.localPosition.z);
		}

		protected override void setColor (ScriptsParameter.Col col)
		{
			// Both templates share one colour; set it before action, because the clones copy the
			// templates.
			tex1.color = sp.GetColor(col);
			tex2.color = sp.GetColor(col);
		}

		protected override void setSpeed(int idx)
		{
			// Index 0, 1 or 2 picks 0.5, 1 or 2 seconds; any other index keeps the current time,
			// which is 0.1 by default.
			if( (idx >= 0) && (idx < speed.Length) ) twtTime = speed[idx];
		}
	}
}
