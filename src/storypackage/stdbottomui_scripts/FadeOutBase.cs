/*
 * Subclasses build their white strips in OnAwake, called from Awake, and run the wipe in action.
 * InitParam must come first because it creates sp, which setColor reads. SetDepth and SetColor
 * must precede SetSpeed because action consumes depth, colour and twtTime straight away.
 * CreateStrip and ScaleCopy are the helpers the wipes share: strips are top-left pivoted children
 * of this object, and each ScaleCopy clone tweens its scale unless Skip puts it at the end value.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// 画面を覆うワイプの土台。InitParam→SetDepth→SetColor→SetSpeed の順に呼ばれ、SetSpeed の最後で action() が動く
	public abstract class FadeOutBase : MonoBehaviour {
		protected int				Width;
		protected int				Height;
		protected int				depth;
		protected bool				Skip;
		protected Actor				mActor;
		protected ScriptsParameter	sp;
		protected UISprite			tex;
		protected float[]			speed = new float[]{0.5f,1.0f,2.0f};
		protected float				twtTime = 0.1f;

		void Awake(){
			OnAwake();
		}

		public void InitParam( Actor act, int width, int height, bool skip ){
			mActor = act;
			Width = width;
			Height = height;
			Skip = skip;
			sp = new ScriptsParameter();
			initParam( act );
		}

		public void SetDepth( int d ){
			depth = d;
		}

		public void SetColor( ScriptsParameter.Col col ){
			setColor( col );
		}

		public void SetSpeed( int idx ){
			setSpeed( idx );
			action();
		}

		protected virtual void OnAwake(){}
		protected abstract void action();
		protected virtual void initParam( Actor act ){
			// Centres the wipe on a 640x960 layout. A 720x1138 screen gives x = -(80 / 2) = -40
			// and y = 178 / 2 = 89, both by integer division.
			this.transform.localPosition = new Vector3(-(Width-640)/2, (Height-960)/2, this.transform.localPosition.z);
		}
		protected virtual void setColor( ScriptsParameter.Col col ){
			tex.color = sp.GetColor(col);
		}
		protected virtual void setSpeed( int idx ){
			// An out-of-range index keeps the previous twtTime, which is 0.1 until a valid index
			// is given.
			if( (idx >= 0) && (idx < speed.Length) ) twtTime = speed[idx];
		}

		// 白い帯（左上基準）を作る。op4～6 と同じ作り方
		protected UISprite CreateStrip( int w, int h ){
			var l = Layer.CreateLayer<Layer>();
			// The new layer is reparented here so the strips follow this wipe's position offset.
			l.gameObject.transform.parent = this.transform;
			var tex = l.gameObject.AddComponent<UISprite>();
			Utility.AddWhiteAtlas(tex);
			tex.width = w;
			tex.height = h;
			tex.pivot = UIWidget.Pivot.TopLeft;
			return tex;
		}

		// 帯の複製を from から to の大きさへ伸縮させる
		protected void ScaleCopy( GameObject sample, Vector3 pos, Vector3 from, Vector3 to, float duration, float delay ){
			var spr = Instantiate(sample) as GameObject;
			spr.transform.parent = this.transform;
			spr.transform.localRotation = Quaternion.identity;
			spr.transform.localPosition = pos;
			// With Skip, the clone starts at its final scale and no tween runs, so the wipe is
			// finished at once.
			spr.transform.localScale = Skip ? to : from;
			if( !Skip ) TweenScale.Begin(spr,duration,to).delay = delay;
		}
	}
}
