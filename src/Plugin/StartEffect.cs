/*
 * Starts or stops screen effects: "def" 0 shakes and "def" 1 flashes. A command without "def"
 * finishes every effect held in effects. Each effect gets a new layer added under the "Effect"
 * layer, with the effect component attached to it. Only effects started with an op value of 0 are
 * held for a later finish. Skip runs the same path as Do, but while skipping to a save page,
 * effects with an op value above 0 are not started.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ScenarioEngine.Plugin
{
public class StartEffect : Plugin
{
    /// <summary>
    /// Effects started with an op value of 0, kept until a command without "def" finishes and
    /// clears them.
    /// </summary>
    private List<EffectBase> effects = new List<EffectBase>();

    public StartEffect(Actor actor)
        : base(actor)
    {

    }

    public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        Do(option, systemOption);
    }

    public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        if (option.ContainsKey("def"))
        {
            string def = option["def"];
            if (def == "0")
            {
                StartShake(option, systemOption);
            }
            else if (def == "1")
            {
                StartFlash(option, systemOption);
            }
        }
        else
        {
            FinishEffect();
        }
    }

    private void StartShake(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        // "op" must hold two comma-separated integers; the first is passed to the effect as opt,
        // and the second is passed as its cycle.
        string[] ops = option["op"].Split(',');
        int opt = System.Convert.ToInt32(ops[0]);
        int cycle = System.Convert.ToInt32(ops[1]);

        if (systemOption.isSkipToSavePage && opt > 0)
        {
            return;
        }

        Layer layer = Layer.CreateLayer<Layer>();
        Effect_mode0 effect = layer.gameObject.AddComponent<Effect_mode0>();
        LayerManager.GetLayer<Layer>("Effect").AddChild(layer);
        effect.Initialize(actor, Setting.fps, opt, cycle, Setting.shakeLayerName);

        if (opt == 0)
        {
            effects.Add(effect);
        }
    }

    private void StartFlash(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        // Flash reads "op" as one integer, an optional "c" colour number (0 by default) and "w",
        // where only "1" turns waiting on.
        int opt = System.Convert.ToInt32(option["op"]);
        int col = 0;
        if (option.ContainsKey("c"))
        {
            col = System.Convert.ToInt32(option["c"]);
        }
        Color color = ColorFromNumber(col);

        bool wait = false;
        if (option.ContainsKey("w"))
        {
            wait = option["w"].Equals("1") ? true : false;
        }

        if (systemOption.isSkipToSavePage && opt > 0)
        {
            return;
        }

        Layer layer = Layer.CreateLayer<Layer>();
        Effect_mode1 effect = layer.gameObject.AddComponent<Effect_mode1>();
        UISprite sprite = layer.gameObject.AddComponent<UISprite>();
        Utility.AddWhiteAtlas(sprite);
        sprite.pivot = UIWidget.Pivot.TopLeft;
        // The flash sprite is a white atlas sprite with a fixed size of 720 by 1138, a top-left
        // pivot and depth 70.
        sprite.width = 720;
        sprite.height = 1138;
        sprite.depth = 70;

        LayerManager.GetLayer<Layer>("Effect").AddChild(layer);
        effect.Initialize(sprite, actor, Setting.fps, LayerManager.GetLayer<Layer>("Effect"), opt, color, wait);
        if (opt == 0)
        {
            effects.Add(effect);
        }
    }

    private void FinishEffect()
    {
        foreach (var effect in effects)
        {
            effect.Finish();
        }
        effects.Clear();
    }
    /// <summary>
    /// Maps 0 to white, 1 to black, 2 to red, 3 to blue and 4 to yellow; any other number passes
    /// Col.non to GetColor.
    /// </summary>
    private Color ColorFromNumber(int number)
    {
        ScriptsParameter.Col col = ScriptsParameter.Col.non;
        switch (number)
        {
            //white
            case 0:
                col = ScriptsParameter.Col.white;
                break;
            //black
            case 1:
                col = ScriptsParameter.Col.black;
                break;
            //red
            case 2:
                col = ScriptsParameter.Col.red;
                break;
            //blue
            case 3:
                col = ScriptsParameter.Col.blue;
                break;
            //yellow
            case 4:
                col = ScriptsParameter.Col.yellow;
                break;
        }
        ScriptsParameter sp = new ScriptsParameter();
        return sp.GetColor(col);
    }
} // StartEffect
} // namespace
