using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// Simple example script of how a button can be scaled visibly when the mouse hovers over it or it gets pressed.
	/// </summary>

	[AddComponentMenu("Obnedor/Button Scale2")]
	public class UIButtonScale2 : MonoBehaviour
	{
		/// <summary>
		/// Transform that will be scaled. By default this is the object's transform, but it doesn't necessarily have to be.
		/// </summary>
		public UnityEngine.Transform tweenTarget;
		
		/// <summary>
		/// AnimationCurve.
		/// </summary>
		private AnimationCurve curve;
		
		/// <summary>
		/// Scale value for the hover and pressed states.
		/// </summary>
		public UnityEngine.Vector3 hover = new Vector3(0.97f, 0.97f, 0.97f);
		public UnityEngine.Vector3 pressed = new Vector3(0.97f, 0.97f, 0.97f);
		
		/// <summary>
		/// How long does it take to scale the object?
		/// </summary>
		public float duration = 0.2f;
		public float end_duration = 0.2f;
		/// <summary>
		/// Button Color off.
		/// </summary>
		private Color buttonColorOff = new Color(0.75f, 0.75f, 0.75f);
		
		/// <summary>
		/// Object's scale is recorded on start in order for it to remember the state it was in before
		/// switching to the hover or pressed states.
		/// </summary>

		Vector3 mScale;
		bool mStarted = false;
		bool mHighlighted = false;

		/// <summary>
		/// Tracks the collider's enabled flag. The setter recolours only on a real change and does
		/// nothing without a collider.
		/// </summary>
		public bool isEnabled {
			get {
				// UIバグ対応
				UnityEngine.Collider c = collider;
				return c && c.enabled;
			}
			set {
				UnityEngine.Collider c = collider;
				if (!c) return;

				if (c.enabled != value)
				{
					c.enabled = value;
					UpdateColor(value);
				}
			}
		}

		void Start(){
			// A UIButtonScale2CurveData asset with this name must exist under Resources.
			UIButtonScale2CurveData cdata = Resources.Load("UIButtonScale2CurveNormal") as UIButtonScale2CurveData;
			curve=cdata.curve;
			
			
			// mScale is recorded once, so every scale tween is relative to the original size.
			if (!mStarted)
			{
				mStarted = true;
				if(tweenTarget == null)	tweenTarget = transform;
				mScale = tweenTarget.localScale;
			}
		}

		/// <summary>
		/// Hover is re-applied only if the button was highlighted when it was disabled.
		/// </summary>
		void OnEnable ()
		{
			if (mStarted && mHighlighted)
				OnHover(UICamera.IsHighlighted(gameObject));
		}

		/// <summary>
		/// Snaps back to the original scale and stops the tween, so re-enabling does not resume
		/// mid-scale.
		/// </summary>
		void OnDisable()
		{
			if (mStarted && tweenTarget != null)
			{
				TweenScale tweenScale = tweenTarget.GetComponent<TweenScale>();

				if (tweenScale != null)
				{
					tweenScale.scale = mScale;
					tweenScale.enabled = false;
				}
			}
		}

		void OnPress(bool isPressed)
		{
			if (enabled)
			{
				// Input can arrive before Start; calling it here makes sure curve and mScale are
				// set.
				if (!mStarted) Start();

				if ( isPressed ){
					// isPressed is always true in this branch, so the target is the pressed scale.
					TweenScale tS = TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale));
					tS.animationCurve = curve;
					// The colour changes only while the collider is enabled, so a disabled button
					// keeps its grey.
					if(isEnabled)	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, buttonColorOff);
				}else{
					// On release the target first jumps to the pressed size, so the release tween
					// always starts from there.
					if(!Vector3.Scale(mScale, pressed).Equals(tweenTarget.gameObject.transform.localScale))	tweenTarget.gameObject.transform.localScale=Vector3.Scale(mScale, pressed);
					TweenScale tS = TweenScale.Begin(tweenTarget.gameObject, end_duration, isPressed ? Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale));
					tS.animationCurve = curve;
					if(isEnabled)	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, new Color(1f, 1f, 1f));
				}
			}
		}
		
		void OnHover(bool isOver)
		{
			if (enabled)
			{
				if (!mStarted) Start();

				if ( isOver ) {
					TweenScale tS = TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
					tS.animationCurve = curve;
					if(isEnabled)	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, buttonColorOff);
				}else{
					// Jumps to the hover size first, so the exit tween always starts from the
					// hovered scale.
					if(!Vector3.Scale(mScale, hover).Equals(tweenTarget.gameObject.transform.localScale))		tweenTarget.gameObject.transform.localScale=Vector3.Scale(mScale, hover);
					
					TweenScale tS = TweenScale.Begin(tweenTarget.gameObject, end_duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
					tS.animationCurve = curve;
					if(isEnabled)	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, new Color(1f, 1f, 1f));
				}
				
				// Remembered so OnEnable can restore hover.
				mHighlighted = isOver;
			}
		}
		
		/// <summary>
		/// Update object Color
		/// </summary>
		void UpdateColor(bool flg){
			if (!mStarted) Start();
			if(flg)	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, new Color(1f, 1f, 1f));
			else	TweenColorMultipleWithChildren.Begin(tweenTarget.gameObject, 0f, buttonColorOff);
		}
	}
}
