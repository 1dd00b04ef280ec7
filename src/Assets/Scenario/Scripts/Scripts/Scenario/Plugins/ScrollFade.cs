/*
 * Replaces the background by sliding. Analysis pauses while the texture loads, and a copy of the
 * background carrying the new texture is placed in a temporary holder layer. ScrollFadeBase on a
 * mover layer gets both objects, the offset and the duration, and the mover's TweenPosition
 * restarts analysis when it finishes. While skipping, only the file name is recorded; OnSkipFinish
 * loads it straight into the background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin {
// <sf=画像 op=向き(0:左 1:右 2:上 3:下) t=ミリ秒> 背景を横（縦）にずらして入れ替える
public class ScrollFade : Plugin {
	private const string LAYER = "BackGround";
	private string skipFilename;

	public ScrollFade (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		skipFilename = option["def"];
		SkipHelper.SetNewestTexture(LAYER, skipFilename);
	}

	public override void OnSkipFinish ()
	{
		// Returns when this instance skipped nothing or a different name was recorded later for
		// this layer, so only the last recorded file is loaded.
		if (skipFilename == null || !skipFilename.Equals(SkipHelper.NewestTexture(LAYER))) {
			return;
		}
		StateController.SetTextureName(LAYER, skipFilename);
		actor.StopAnalyze();
		ResourceManager.LoadTextureQueue(skipFilename, texture => {
			SetTexture(LayerManager.GetLayer<Layer>(LAYER).gameObject, texture);
			actor.StartAnalyze();
		});
	}

	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		string filename = option["def"];
		int op = option.ContainsKey("op") ? Convert.ToInt32(option["op"]) : 0;
		// t=500 gives 0.5 s and no t gives 1 s; an op outside 0 to 3 throws at deltas[op].
		float duration = (option.ContainsKey("t") ? Convert.ToInt32(option["t"]) : 1000) / 1000.0f;
		Vector3[] deltas = {
			new Vector3(Setting.width, 0, 0), new Vector3(-Setting.width, 0, 0),
			new Vector3(0, -Setting.height, 0), new Vector3(0, Setting.height, 0)
		};

		StateController.SetTextureName(LAYER, filename);
		actor.StopAnalyze();
		ResourceManager.LoadTextureQueue(filename, texture => {
			GameObject background = LayerManager.GetLayer<Layer>(LAYER).gameObject;
			Vector3 start = background.transform.localPosition;

			// 新しい背景は複製に載せる。終わると ScrollFadeBase が holder ごと消す
			Layer holder = Layer.CreateLayer<Layer>("ScrollFade");
			LayerManager.GetRootLayer().AddChild(holder);
			GameObject next = UnityEngine.Object.Instantiate(background) as GameObject;
			holder.AddChild(next);
			SetTexture(next, texture);

			Layer mover = Layer.CreateLayer<Layer>("Mover");
			holder.AddChild(mover);
			mover.transform.localPosition = start;
			ScrollFadeBase fader = mover.gameObject.AddComponent<ScrollFadeBase>();
			// For example, with Setting.width 640 and op=0 the mover's end point is start minus
			// (640,0,0). A TweenPosition must be on the mover once InitParameter returns, because
			// the next line reads it.
			fader.InitParameter(background, next, deltas[op], start, start - deltas[op], duration, texture);
			EventDelegate.Add(mover.GetComponent<TweenPosition>().onFinished, () => actor.StartAnalyze());
		});
	}

	private void SetTexture (GameObject layer, Texture texture)
	{
		// Expects the UITexture on the layer's first child; MakePixelPerfect sizes it to the
		// texture before ScaleTexture applies the screen scale.
		UITexture uiTexture = layer.transform.GetChild(0).GetComponent<UITexture>();
		uiTexture.mainTexture = texture;
		uiTexture.MakePixelPerfect();
		ActorUtility.ScaleTexture(uiTexture);
	}
}
} // end of namesapce
