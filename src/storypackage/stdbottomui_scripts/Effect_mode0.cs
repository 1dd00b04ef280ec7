/*
 * Shakes the listed layers sideways by 10 units. Each layer's starting local position is stored,
 * and Finish writes it back before the effect object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
	// 画面揺れ：cycle フレームで左右に一往復を opt 回
	public class Effect_mode0 : EffectBase {
		const float			AMPLITUDE = 10.0f;
		int					half;
		Dictionary<Layer, Vector3>	origins = new Dictionary<Layer, Vector3>();

		public void Initialize( Actor act, int fps, int opt, int cycle, List<string> shakeLayers ){
			this.fps = fps;
			this.opt = opt;
			// Half a cycle is at least one frame. For example, cycle 5 gives half 2 and a full
			// swing of 4 frames, while cycle 0 or 1 still gives 1.
			half = Mathf.Max(1, cycle / 2);
			startTime = Time.time;
			foreach( var name in shakeLayers ){
				var l = LayerManager.GetLayer<Layer>(name);
				// Names that GetLayer cannot resolve are skipped, so they are never moved or
				// restored.
				if( l != null ) origins[l] = l.transform.localPosition;
			}
		}

		void Update(){
			// With opt 3 and half 2, the shake ends at frame 3 * 2 * 2 = 12.
			if( opt > 0 && frame >= opt * half * 2 ){
				Finish();
				return;
			}
			var dx = (frame % (half * 2) < half) ? AMPLITUDE : -AMPLITUDE;
			foreach( var kv in origins ){
				kv.Key.transform.localPosition = kv.Value + new Vector3(dx, 0, 0);
			}
		}

		public override void Finish(){
			foreach( var kv in origins ){
				kv.Key.transform.localPosition = kv.Value;
			}
			origins.Clear();
			base.Finish();
		}
	}
}
