/*
 * The fade-out tweens the texture from 0.01 up to 1, just as NormalFade does. The fade-in instead
 * sets the alpha to 0 at once and finishes without waiting.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	public class Normal_NowFade : FadeVeilBase
	{
        [SerializeField]	private UITexture	texture;
		[SerializeField]	private	Color32 color = Color.black;
        [SerializeField]	private float speed = 3;

		public override void OnAwake()
		{
			this.texture.color = color;
		}

		protected override IEnumerator OnFadeIn(){
	        texture.alpha = 0;
			yield break;
		}
		
		protected override IEnumerator OnFadeOut(){
			
	        this.texture.alpha = 0.01f;
			
			var isFinish = false;
			
	        TweenAlpha ta = TweenAlpha.Begin(this.gameObject, speed, 1);
			EventDelegate.Add(ta.onFinished, LambdaCallback.Create(this.gameObject, () => {
				isFinish = true;
			}, true).Exec, true);
	        while(!isFinish)
	            yield return 0;
		}
	}
}
