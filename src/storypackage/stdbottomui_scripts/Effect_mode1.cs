/*
 * Flashes a sprite in the given colour, fading its alpha from 1 towards 0 in every 15-frame block,
 * and can hold the scenario for the whole run.
 */
using UnityEngine;

namespace ScenarioEngine
{
	// フラッシュ：色を一瞬出して消すのを opt 回。wait なら終わるまでシナリオを止める
	public class Effect_mode1 : EffectBase {
		const int			FLASH_FRAMES = 15;
		UISprite			sprite;

		public void Initialize( UISprite sprite, Actor act, int fps, Layer layer, int opt, Color color, bool wait ){
			this.sprite = sprite;
			this.fps = fps;
			this.opt = opt;
			startTime = Time.time;
			sprite.color = color;
			// The wait is in seconds: opt 2 at 30 fps gives 2 * 15 / 30 = 1. With opt 0 the effect
			// has no fixed end, so nothing waits.
			if( wait && opt > 0 ) act.StartWaitLoop( opt * FLASH_FRAMES / (float)fps );
		}

		void Update(){
			if( opt > 0 && frame >= opt * FLASH_FRAMES ){
				Finish();
				return;
			}
			sprite.alpha = 1.0f - (frame % FLASH_FRAMES) / (float)FLASH_FRAMES;
		}
	}
}
