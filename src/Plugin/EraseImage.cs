/*
 * Hides the image on a layer, which is "Chara" by default or named by the "l" option. Do caches
 * each layer's first-child UITexture in target, caching null for a missing layer, so a later call
 * on that layer does nothing. Skip only queues layer names, and OnSkipFinish sets each queued
 * texture's alpha to 0 and then clears the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin
{
	public class EraseImage : Plugin
	{
		public EraseImage(Actor actor) : base(actor) {}
		private List<string> layerNamesOnSkip = new List<string>();

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			var layerName = "Chara";
			if( option.ContainsKey("l") ) {
				layerName = option["l"];
			}
			layerNamesOnSkip.Add(layerName);
		}

		public override void OnSkipFinish() {
			foreach( var layerNameOnSkip in layerNamesOnSkip ) {
				var texture0   = LayerManager.GetLayer<Layer>(layerNameOnSkip).transform.GetChild(0).GetComponent<UITexture>();
				if( texture0 == null ) {
					continue;
				}

				texture0.alpha = 0.0f;
			}
			layerNamesOnSkip.Clear();
		}

		private const float alphaTime_Slow  = 0.5f;
		private const float alphaTime_Short = 0.1f;

		private Dictionary<string, UITexture> target;

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption) {

			// def selects the mode: 0 hides at once, 1 fades over 0.5 s, and any other value fades
			// over 0.1 s.
			var painting_mode = Convert.ToInt32(option["def"]);

			if( target == null ) {
				target = new Dictionary<string, UITexture>();
			}

			var layerName = "Chara";
			if( option.ContainsKey("l")) {
				layerName = option["l"];
			}

			if( ! target.ContainsKey(layerName) ) {
				var obj = LayerManager.GetLayer<Layer>(layerName).gameObject;

				if( obj == null ) {
					target[layerName] = null;
				}
				else {
					target[layerName] = obj.transform.GetChild(0).GetComponent<UITexture>();
				}
			}

			var targetType      = target[layerName];

			if( targetType == null ) {
				return;
			}

			if( systemOption.isSkipToSavePage ) {
				targetType.alpha = 0.0f;
			}
			else if( painting_mode == 0 ) {
				targetType.alpha = 0.0f;
			}
			else {
				float time  = alphaTime_Short;
				switch( painting_mode ) {
				case 1:
					time = alphaTime_Slow;    break;
				case 2:
					time = alphaTime_Short;  break;
				}

				// Fades the texture's parent object rather than the texture itself, and the actor
				// waits for the same time.
				TweenAlpha.Begin( targetType.transform.parent.gameObject, time , 0.0f);
				actor.StartWaitLoop(time);
			}
		}
	}
}
