/*
 * Base for timed effects: a subclass sets fps, opt and startTime, reads the elapsed frame count
 * from frame, and ends by destroying its game object.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// StartEffect が作る効果の土台。opt は回数（0 は FinishEffect まで続ける）
	public class EffectBase : MonoBehaviour {
		protected int		fps = 30;
		protected int		opt;
		protected float		startTime;

		// 始まってからのフレーム数
		protected int frame {
			get { return Mathf.FloorToInt((Time.time - startTime) * fps); }
		}

		public virtual void Finish(){
			Destroy(gameObject);
		}
	}
}
