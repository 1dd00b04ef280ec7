/*
 * Tweens the full-screen "Fog" layer to an opacity. The "def" option gives a percentage (default
 * 0), "t" gives milliseconds (default 2000) and "c" gives "#RRGGBB", a Setting.color key or,
 * failing both, black. def 50 with t 1500 fades to alpha 0.5 over 1.5 s while the actor waits 1.5
 * s. Skip forces t to 0.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ScenarioEngine.Plugin
{
	public class Fog : Plugin
	{
		public Fog(Actor actor) : base(actor) {}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			option["t"] = "0";
			Set(option, systemOption);
		}

		public override void OnSkipFinish() {
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			Set(option, systemOption);
		}

		private Dictionary<string, UITexture> target;

		protected void Set(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			if( target == null ) {
				target = new Dictionary<string, UITexture>();
			}

			int opacity, time;
			string color;

			var layerName = "Fog";

			opacity     = 0;
			time       = 2000;
			color      = string.Empty;

			if( option.ContainsKey("def" )) {
				opacity = ObnedorTools.ToInt(option["def"]);
			}
			if( option.ContainsKey("t" )) {
				time    = ObnedorTools.ToInt(option["t"]);
			}
			if( option.ContainsKey("c"  )) {
				color   = option["c"];
			}
			// Skipping to a save page forces an instant change whatever "t" says.
			if( systemOption.isSkipToSavePage) {
				time    = 0;
			}

			if( ! target.ContainsKey(layerName) ) {
				var obj = LayerManager.GetLayer<Layer>(layerName);

				// A missing layer is cached as null, so every later call returns early.
				if( obj == null ) {
					target[layerName] = null;
					return;
				}

				target[layerName] = obj.transform.GetChild(0).GetComponent<UITexture>();
				// First use sets up a white texture at screen size with alpha 0, so colour alone
				// tints the fog.
				target[layerName].mainTexture = Utility.LoadWhiteTexture();
				target[layerName].width = Setting.width;
				target[layerName].height = Setting.height;
				target[layerName].alpha = 0.0f;
			}

			var targetType      = target[layerName];
			if( targetType == null ) {
				return;
			}
			else {
				// Adds a TweenAlpha to the parent object if it has none.
				var tween = targetType.transform.parent.gameObject.GetComponent<TweenAlpha>();
				if( tween == null ) {
					tween = targetType.transform.parent.gameObject.AddComponent<TweenAlpha>();
				}
			}

			// Colour is applied only while the fog is fully transparent, so "c" has no effect once
			// fog is visible.
			if( targetType.alpha == 0.0f ) {
				if( Regex.IsMatch(color, @"#[0-9a-fA-F]{6}") ) {
					// Reads the hex digit pairs after "#": "#FF8000" gives 1.0, about 0.5 and 0.0.
					var rgb0 = int.Parse( color.Substring(1,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f;
					var rgb1 = int.Parse( color.Substring(3,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f;
					var rgb2 = int.Parse( color.Substring(5,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f;
					targetType.color = new Color(rgb0, rgb1, rgb2, targetType.alpha);
				}
				else if( Setting.color.ContainsKey(color) ) {
					targetType.color = new Color(Setting.color[ color ].r, Setting.color[color].g, Setting.color[color].b, targetType.alpha );
				}
				else {
					targetType.color = new Color(0, 0, 0, targetType.alpha );
				}
			}

			ObnedorTools.RefreshPanel(targetType.transform.parent.gameObject);

			float time_second = time / 1000.0f;
			TweenAlpha.Begin( targetType.transform.parent.gameObject, time_second , opacity / 100.0f);
			actor.StartWaitLoop(time_second);
		}
	}
}
