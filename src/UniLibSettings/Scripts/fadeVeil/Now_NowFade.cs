/*
 * Has no visuals; both coroutines end immediately, so only the state changes and events happen.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	public class Now_NowFade : FadeVeilBase
	{
		public override void OnAwake()
		{
		}

		protected override IEnumerator OnFadeIn(){
			yield break;
		}
		
		protected override IEnumerator OnFadeOut(){
			yield break;
		}
	}
}
