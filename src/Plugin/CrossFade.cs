/*
 * Runs a background cross-fade between two textures named in the "def" option, with its length
 * picked from Duration by the "s" option. Do pauses the actor's analysis and loads the first
 * texture, unless the BackGround layer already shows it, in which case it loads only the second.
 * CallBack1 then loads the second texture, and CallBack2 clones the background layer above the
 * original and fades the clone in. When the fade ends, the original takes the new texture and the
 * clone is destroyed. While skipping, Skip only records the newest texture with SkipHelper, and
 * OnSkipFinish applies it directly. The fields below carry state from Do into the asynchronous
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ScenarioEngine;

namespace ScenarioEngine.Plugin
{
	public class CrossFade : Plugin {

		/// <summary>
		/// Fade lengths in seconds, indexed by the "s" option; "1" gives 0.5 s.
		/// </summary>
		private float[] Duration = { 0.2f, 0.5f ,1.0f };
		private Dictionary<string, string> skipOption;

		public CrossFade(Actor actor) : base(actor) {}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			// Kept so that OnSkipFinish can read the texture names after skipping has ended.
			skipOption = option;
			var filenames = GetFilenames(option);
			SkipHelper.SetNewestTexture("BackGround", filenames[1]);
		}

		public override void OnSkipFinish()
		{
			if( skipOption == null ) {
				return;
			}
			var filenames = GetFilenames(skipOption);

			// Only the instance whose target texture is still SkipHelper's newest applies it;
			// earlier skipped cross-fades return here.
			if( ! filenames[1].Equals( SkipHelper.NewestTexture("BackGround"))) {
				return;
			}
			StateController.SetTextureName("BackGround",  filenames[1]);
			
			// Analysis stays stopped until OnSkipFinishOnLoadTexture restarts it once the texture
			// has loaded.
			actor.StopAnalyze();
			ResourceManager.LoadTextureQueue(filenames[1], OnSkipFinishOnLoadTexture );
	}

		private void OnSkipFinishOnLoadTexture(Texture texture)
		{
			var obj = LayerManager.GetLayer<Layer>("BackGround").gameObject;
			var texture0 = obj.transform.GetChild(0).GetComponent<UITexture>();
			texture0.material = new Material(texture0.shader);
			texture0.color = new Color(1f, 1f, 1f, 1f);
			texture0.mainTexture = texture;

			texture0.MakePixelPerfect();
			ActorUtility.ScaleTexture(texture0);
			actor.StartAnalyze();
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			OPTION = option;
			isSkip = systemOption.isSkipToSavePage;

			// For example, def "\"a.png\",\"b.png\"" splits into ["a.png","b.png"] once the quotes
			// are removed.
			filenames = OPTION["def"];
			filename = filenames.Split(new char [] { ',' });
			filename[0] = filename[0].Replace("\"", string.Empty);
			filename[1] = filename[1].Replace("\"", string.Empty);

			durationIdx = Convert.ToInt32(OPTION["s"]);
			
			// An out-of-range index returns before analysis is stopped or any layer is touched.
			if ( durationIdx < 0 || durationIdx >= Duration.Length ) {
				return;
			}

			backGround0 = LayerManager.GetLayer<Layer>("BackGround").gameObject;

			texture0 = backGround0.transform.GetChild(0).GetComponent<UITexture>();

			// Stops the script from advancing while textures load; CallBack2 restarts it.
			actor.StopAnalyze();

			// If the background already shows the first texture, that load is skipped, Image0 is
			// left unset and isSameTexture tells CallBack2 to keep the current texture.
			if( StateController.EqualTextureName( "BackGround", filename[0] ) ) {
				isSameTexture = true;
				ResourceManager.LoadTextureQueue(filename[1], CallBack2);
			}
			else {
				isSameTexture = false;
				ResourceManager.LoadTextureQueue(filename[0], CallBack1);
			}
		}

		private string filenames;
		private string[] filename;
		private int durationIdx;

		private Texture Image0;
		private Texture Image1;
		private bool isSkip;
		private bool isSameTexture;

		GameObject     backGround0;
		UITexture      texture0;
		private Dictionary<string, string> OPTION;

		//--- CallBack1, CallBack2 ---//
		public void CallBack1 (Texture texture)
		{
			Image0 = texture;
			ResourceManager.LoadTextureQueue(filename[1], CallBack2 );
		}

		public void CallBack2 (Texture texture)
		{
			Image1 = texture;

			// Analysis resumes here and is stopped again only if a fade actually starts. If Image1
			// is null, it stays running.
			actor.StartAnalyze();

			GameObject     backGround1 = null;
			UITexture      texture1    = null;

			texture0.material = new Material(texture0.shader);
			texture0.color    = new Color(1f, 1f, 1f, 1f);
			
			// When skipping to a save page, the final texture is applied at once and no clone or
			// fade is made.
			if( isSkip ) {
				if( Image1 != null ) {
					texture0.mainTexture = Image1;
					texture0.MakePixelPerfect();
					ActorUtility.ScaleTexture(texture0);
				}
			}
			else {
				// The clone copies the parent and local transform of the original so that it
				// overlays it exactly.
				backGround1                      = UnityEngine.Object.Instantiate(backGround0) as GameObject;
				backGround1.transform.parent     = backGround0.transform.parent;
				backGround1.transform.localPosition     = backGround0.transform.localPosition;
				backGround1.transform.localEulerAngles  = backGround0.transform.localEulerAngles;
				backGround1.transform.localScale        = backGround0.transform.localScale;

				texture1 = backGround1.transform.GetChild(0).GetComponent<UITexture>();
				// One depth step higher draws the clone above the original. It starts invisible so
				// the tween can fade it in.
				texture1.depth  = texture1.depth + 1;
				texture1.alpha  = 0.0f;

				texture1.material = new Material(texture1.shader);

				if( Image1 != null ) {

					// When the first texture was already shown, Image0 was never loaded, so the
					// original keeps its current texture.
					if( ! isSameTexture ) {
						texture0.mainTexture = Image0;
					}
					texture0.MakePixelPerfect();
					ActorUtility.ScaleTexture(texture0);
					texture1.mainTexture = Image1;
					texture1.MakePixelPerfect();
					ActorUtility.ScaleTexture(texture1);

					actor.StopAnalyze();
					float duration = Duration[durationIdx];

					// The tween starts inside a Utility.Delay callback, and the second Delay fires
					// after the same duration that the fade takes.
					Utility.Delay(delegate()
					{
						var tween = UITweener.Begin<TweenAlpha>( backGround1, duration );
						tween.from = 0.0f;
						tween.to   = 1.0f;

						Utility.Delay(duration, delegate()
						{
							// Once the clone is fully opaque, the original takes Image1 at full
							// alpha and the clone is destroyed, so the swap can't be seen.
							UnityEngine.Object.Destroy( backGround0.GetComponent<TweenAlpha>() );

							texture0.mainTexture = Image1;
							texture0.alpha = 1.0f;
							texture0.MakePixelPerfect();
							ActorUtility.ScaleTexture(texture0);
							UnityEngine.Object.Destroy( backGround1 );
							actor.StartAnalyze();
						});

					});

				}
				else {
					UnityEngine.Object.Destroy( backGround1 );
				}
			}

			// The new name is recorded at once, before any fade ends, and even when Image1 is
			// null.
			StateController.SetTextureName("BackGround",  filename[1]);
		}

		private void FinishFade() {
		}

		/// <summary>
		/// Strips every quote before splitting and writes into the shared filename fields as well
		/// as returning them.
		/// </summary>
		private string[] GetFilenames(Dictionary<string, string> option) {
			filenames = option["def"];
			filename = filenames.Replace("\"", string.Empty).Split(new char [] { ',' });
			filename[0] = filename[0];
			filename[1] = filename[1];
			return filename;
		}
	}
}
