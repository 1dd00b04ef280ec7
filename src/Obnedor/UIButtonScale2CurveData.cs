/*
 * Asset holding one AnimationCurve, which UIButtonScale2 loads from Resources for its tweens.
 */
using UnityEngine;

namespace Obnedor
{
	public class UIButtonScale2CurveData : ScriptableObject {
		public AnimationCurve	curve;
	}
}
