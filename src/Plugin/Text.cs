/*
 * Writes scenario text into the current text layer. Do builds characters, applies the optional
 * background, colour and underline colours from comma-separated strings, and pauses analysis while
 * the layer reveals the characters one by one at StateController.interval. A tap during the reveal
 * turns text skip on, so the rest appears at once. Skip instead queues the text and its colours in
 * SkipHelper, and OnSkipFinish appends everything queued to each layer at once. Do does nothing
 * while skipping to a save page.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ScenarioEngine.Plugin
{
public class Text : Plugin
{
	/// <summary>
	/// Option keys for colours; each value is a comma-separated colour string.
	/// </summary>
	public const string BACKGROUND = "background";
	public const string COLOR = "color";
	public const string UNDERLINE = "underline";

    public Text(Actor actor)
        : base(actor)
    {

    }

    public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();
        var text = option["def"];
		// During skipping, the colours default to the current text colour and Character's default
		// background and underline.
		var color = StateController.textColor;
		var background = Character.DEFAULT_BACKGROUND;
		var underline = Character.DEFAULT_UNDERLINE;
		if (option.ContainsKey(COLOR)) {
			color = Utility.CreateColorFromCammaString(option[COLOR]);
		}
		if (option.ContainsKey(BACKGROUND)) {
			background = Utility.CreateColorFromCammaString (option [BACKGROUND]);
		}
		if (option.ContainsKey(UNDERLINE)) {
			underline = Utility.CreateColorFromCammaString (option [UNDERLINE]);
		}
		SkipHelper.AddText(textLayer, text, color, background, underline);
    }

    public override void OnSkipFinish()
    {
        var allText = SkipHelper.AllText();
        foreach (var item in allText)
        {
            // Layers with no queued text are passed over.
            if (item.Value.Count == 0)
            {
                continue;
            }

            TextLayer textLayer = item.Key;

            foreach (var info in item.Value)
            {
                // Each queued entry becomes a run of characters in its colour, with its background
                // and underline set on every character before it is appended.
                var characters = StateController.CreateCharacters(info.text, info.color);
                foreach (var character in characters)
                {
                    character.background = info.background;
                    character.underline = info.underline;
                }
                textLayer.AppendLeft(characters);
            }
        }
    }

    public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        if (systemOption.isSkipToSavePage)
        {
            return;
        }

		ContinuousTextLayer textLayer = LayerManager.GetCurrentTextLayer<ContinuousTextLayer>();
		var text = option["def"];
		// Characters are built with the default colour, and an explicit colour option then
		// overrides it on each character.
		var characters = StateController.CreateCharacters (text);

		if (option.ContainsKey(BACKGROUND)) {
			var background = Utility.CreateColorFromCammaString (option [BACKGROUND]);
			foreach (var character in characters) {
				character.background = background;
			}
		}
		if (option.ContainsKey(COLOR)) {
			var color = Utility.CreateColorFromCammaString (option [COLOR]);
			foreach (var character in characters) {
				character.color = color;
			}
		}
		if (option.ContainsKey(UNDERLINE)) {
			var underline = Utility.CreateColorFromCammaString (option [UNDERLINE]);
			foreach (var character in characters) {
				character.underline = underline;
			}
		}

        // If text skip is already on, this layer reveals at once. Otherwise a tap listener turns
        // on StateController.isTextSkip, which stays on for later text as well as this one.
        System.Action touchListener = null;
        if (StateController.isTextSkip)
        {
            textLayer.isSkip = true;
        }
        else
        {
            touchListener = () =>
            {
                StateController.isTextSkip = true;
                textLayer.isSkip = true;
            };
            Flicker.Register(Flicker.Direction.NoMove, touchListener);
        }

        // Analysis stays stopped until the reveal finishes; the completion callback then removes
        // the listener (null if none was registered) and resumes analysis.
        actor.StopAnalyze();
        textLayer.AppendLeftContinuously(characters, StateController.interval, () =>
            {
                Flicker.Unregister(Flicker.Direction.NoMove, touchListener);
                actor.StartAnalyze();
            });
    }
} // Text
} // namepace
