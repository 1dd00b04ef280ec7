/*
 * Fades a colored texture in and out with alpha tweens. Each coroutine polls every frame until the
 * tween's one-shot finish callback sets its flag.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	public class NormalFade : FadeVeilBase
	{
        [SerializeField]	private UITexture	texture;
		/// <summary>
		/// OnAwake applies this color to the texture.
		/// </summary>
		[SerializeField]	private	Color32 color = Color.black;
        /// <summary>
        /// Passed to TweenAlpha.Begin as the tween duration, so larger values fade more slowly.
        /// </summary>
        [SerializeField]	private float speed = 3;

		public override void OnAwake()
		{
			this.texture.color = color;
		}

		protected override IEnumerator OnFadeIn(){
			var isFinish = false;
			
	        this.texture.alpha = 1;
	        
	        // The fade-in tweens from 1 down to 0.01 rather than to 0.
	        TweenAlpha ta = TweenAlpha.Begin(this.gameObject, speed, 0.01f);

			EventDelegate.Add(ta.onFinished, LambdaCallback.Create(this.gameObject, () => {
				isFinish = true;
			}, true).Exec, true);
	        while(!isFinish)
	            yield return 0;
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
