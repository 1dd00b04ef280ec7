/*
 * Tweens a UISprite's fillAmount. Begin starts from the sprite's current fill toward the given
 * value, and each update lerps by the tween factor, finding the sprite on first use.
 */
using UnityEngine;

namespace Obnedor
{
	// UISprite.fillAmount を動かすトゥイーン
	public class NGUITweenFillAmount : UITweener
	{
		public float from = 1f;
		public float to = 1f;

		private UISprite sprite;

		protected override void OnUpdate(float factor, bool isFinished)
		{
			if (sprite == null) sprite = GetComponent<UISprite>();
			sprite.fillAmount = Mathf.Lerp(from, to, factor);
		}

		public static NGUITweenFillAmount Begin(GameObject go, float duration, float fillAmount)
		{
			NGUITweenFillAmount comp = UITweener.Begin<NGUITweenFillAmount>(go, duration);
			comp.from = go.GetComponent<UISprite>().fillAmount;
			comp.to = fillAmount;
			return comp;
		}
	}
}
