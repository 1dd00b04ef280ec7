/*
 * Begin records every UIWidget under the object, inactive ones included, with its current colour.
 * Each update then lerps all of them from those colours toward one target colour.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 子も含めた全ウィジェットの色を変える Tween (duration 0 ですぐ)
	/// </summary>
	public class TweenColorMultipleWithChildren : UITweener
	{
		public Color to = Color.white;

		UIWidget[] mWidgets = new UIWidget[0];
		Color[] mFrom = new Color[0];

		protected override void OnUpdate(float factor, bool isFinished)
		{
			for (int i = 0; i < mWidgets.Length; i++)
				mWidgets[i].color = Color.Lerp(mFrom[i], to, factor);
		}

		public static TweenColorMultipleWithChildren Begin(GameObject go, float duration, Color color)
		{
			TweenColorMultipleWithChildren comp = UITweener.Begin<TweenColorMultipleWithChildren>(go, duration);
			comp.mWidgets = go.GetComponentsInChildren<UIWidget>(true);
			comp.mFrom = new Color[comp.mWidgets.Length];
			for (int i = 0; i < comp.mWidgets.Length; i++)
				comp.mFrom[i] = comp.mWidgets[i].color;
			comp.to = color;

			// With zero or negative duration it samples the end state at once and disables itself,
			// so no further update runs.
			if (duration <= 0f)
			{
				comp.Sample(1f, true);
				comp.enabled = false;
			}
			return comp;
		}
	}
}
