/*
 * Shows or erases a scenario image on one layer; a command whose sourceCommand contains "/"
 * erases, and any other command shows. Set picks the layer (BackGround by default, Chara when "p"
 * is given, or the "l" value) and looks up that layer's UITexture once. It then reuses the texture
 * already shown, fills a white texture with a named or "#rrggbb" colour, or queues a file load
 * that pauses analysis until CallBack. SetPosition and ToDrawAction then place and draw the image,
 * and SetAlphaAndAnimation fades it in according to "op". While skipping, Skip records only the
 * last command per layer, and OnSkipFinish replays those commands in two calls.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
namespace ScenarioEngine.Plugin
{
public class SetImage : Plugin
{
    /// <summary>
    /// Marker keys that Skip writes into the command's own option dictionary, so OnSkipFinish can
    /// tell recorded erase commands from show commands.
    /// </summary>
    private const string SKIP_SET = "_SetImage_Set";
    private const string SKIP_ERASE = "_SetImage_Erase";

    /// <summary>
    /// Maps a layer name to the UITexture on that layer's first child; a layer whose lookup gave
    /// null is stored as null so it is not looked up again.
    /// </summary>
    Dictionary<string, UITexture> target;

    private string Layer;
    private int posX;
    private int posY;
    /// <summary>
    /// Fade option from "op": 0 means no fade, 1 is 0.5 s, 2 is 0.1 s, and any other positive value
    /// is read as milliseconds.
    /// </summary>
    private int opt;
    private bool bPlaneTexture;
    private Texture texture;

    /// <summary>
    /// True when "def" is empty or absent; the command then re-shows the texture already on the
    /// layer and may move it.
    /// </summary>
    private bool bOnlyOn;
    private bool isSkip;
    private Color color;
    private Dictionary<string, string> OPTION;

    //changed image panel
    private UITexture trgt;
    //const
    const float alphaTime_Slow = 0.5f;
    const float alphaTime_Short = 0.1f;

    /// <summary>
    /// skipItems holds, per layer, the last recorded command that names a file; skipExItems holds
    /// the last bare show or erase command, or null once a later file command replaced it.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> skipItems = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> skipExItems = new Dictionary<string, Dictionary<string, string>>();
    /// <summary>
    /// OnSkipFinish replays bare commands only on a call made while this flag is false, after the
    /// file-backed images have been set.
    /// </summary>
    private bool isFirstSkip = true;

    public SetImage(Actor actor)
        : base(actor)
    {

    }

    /// <summary>
    /// Records a command instead of running it and updates SkipHelper's per-layer active state and
    /// newest texture, so OnSkipFinish can replay only what survived to the end of the skip.
    /// </summary>
    public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        string layer = string.Empty;
        bool isActivate;
        if (option["sourceCommand"].Contains("/"))
        {
            layer = "Chara";
            option[SKIP_ERASE] = "on";
            isActivate = false;
        }
        else
        {
            layer = "BackGround";
            if (option.ContainsKey("p"))
            {
                layer = "Chara";
            }
            option[SKIP_SET] = "on";
            isActivate = true;
        }
        if (option.ContainsKey("l"))
        {
            layer = option["l"];
        }

        // A "def" that is absent, empty or a single character (for an erase, that is its fade
        // number) counts as a bare command that names no file.
        if (!option.ContainsKey("def") || string.IsNullOrEmpty(option["def"]) || option["def"].Length == 1)
        {
            this.skipExItems[layer] = option;

            if (isActivate)
            {
                SkipHelper.ActivateTexture(layer);
            }
            else
            {
                SkipHelper.DeactivateTexture(layer);
            }
        }
        else
        {
            this.skipItems[layer] = option;
            // A later file command replaces any earlier bare command on the same layer, and the
            // null entry is passed over during replay.
            this.skipExItems[layer] = null;

            SkipHelper.SetNewestTexture(layer, option["def"]);
        }
    }

    public override void OnSkipFinish()
    {
        if (this.skipItems.Count == 0 && this.skipExItems.Count == 0)
        {
            return;
        }

        var systemOption = new Actor.SystemOption();
        systemOption.isSkipToSavePage = true;

        // Replays a file command only if it is still SkipHelper's newest texture for its layer.
        // Each replay uses a new SetImage, whose own fields CallBack reads if the texture loads
        // asynchronously.
        foreach (var item in this.skipItems)
        {
            if (!SkipHelper.NewestTexture(item.Key).Equals(item.Value["def"]))
            {
                continue;
            }
            var image = new SetImage(this.actor);
            image.Set(item.Value, systemOption);
            Debugger.Log("image set", item.Value);
        }

        // The first call clears skipItems and registers this plugin with the actor for another
        // callback; bare commands in skipExItems are handled on that later call.
        if (this.isFirstSkip)
        {
            this.isFirstSkip = false;
            this.skipItems.Clear();
            this.actor.AddSkipCallback(this);
        }
        else
        {
            foreach (var item in this.skipExItems)
            {
                if (item.Value == null)
                {
                    continue;
                }
                else if (item.Value.ContainsKey(SKIP_ERASE))
                {
                    // A recorded erase is dropped if SkipHelper reports the layer active again,
                    // which a later bare show on that layer would cause.
                    if (SkipHelper.IsActiveTexture(item.Key))
                    {
                        continue;
                    }
                    Erase(item.Value, systemOption);
                    Debugger.Log("erase", item.Value);
                }
                else
                {
                    Set(item.Value, systemOption);
                    Debugger.Log("set", item.Value);
                }
            }
        }

    }

    public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        if (option["sourceCommand"].Contains("/"))
        {
            Erase(option, systemOption);
        }
        else
        {
            Set(option, systemOption);
        }
    }

    /// <summary>
    /// Called by ResourceManager when the load queued in Set finishes. Analysis resumes before the
    /// null check, so the scenario continues even when no texture arrives; only the drawing is
    /// skipped.
    /// </summary>
    public void CallBack(Texture texture)
    {
        this.texture = texture;
        actor.StartAnalyze();
        if (texture == null)
        {
            return;
        }
        SetPosition();
        ToDrawAction();
    }

    /// <summary>
    /// Parses "p" as "x,y", where each part is an integer or "c" for centred. For example, a screen
    /// 720 wide and a texture 200 wide give posX 360 - 100 = 260. Both parts must exist. Without
    /// "p", the -1 values from Set stay in place.
    /// </summary>
    public void SetPosition()
    {

        //Position
        if (OPTION.ContainsKey("p"))
        {
            string pos = OPTION["p"];
            string[] posList = pos.Split(new char[] { ',' });
            if (posList[0].CompareTo("c") == 0)
            {
                posX = Setting.width / 2 - texture.width / 2;
            }
            else
            {
                posX = System.Convert.ToInt32(posList[0]);
            }
            if (posList[1].CompareTo("c") == 0)
            {
                posY = Setting.height / 2 - texture.height / 2;
            }
            else
            {
                posY = System.Convert.ToInt32(posList[1]);
            }
        }
    }

    public void ToDrawAction()
    {
        if (!bOnlyOn)
        {
            trgt.mainTexture = texture;

            // -1 is the "no position given" value set in Set. The Y coordinate is negated when it
            // is written to the parent's localPosition, and z is kept.
            if (posX != -1 && posY != -1)
            {
                trgt.transform.parent.transform.localPosition = new Vector3(posX, -posY, trgt.transform.parent.transform.localPosition.z);
            }

            // Plain-colour images are tinted and stretched to Setting's full width and height;
            // file textures are drawn untinted (white) and sized by ActorUtility.ScaleTexture.
            if (bPlaneTexture)
            {
                trgt.color = color;
                trgt.width = Setting.width;
                trgt.height = Setting.height;
            }
            else
            {
                trgt.color = Color.white;
                ActorUtility.ScaleTexture(trgt);
            }
        }
        else if (OPTION.ContainsKey("p"))
        {
            trgt.transform.parent.transform.localPosition = new Vector3(posX, -posY, trgt.transform.parent.transform.localPosition.z);
        }

        trgt.transform.parent.gameObject.RefreshPanel();

        SetAlphaAndAnimation();
    }

    private void SetAlphaAndAnimation()
    {
        // Alpha is first reset to 1, so a layer hidden by an earlier erase (alpha 0) shows again
        // even when there is no fade or while skipping.
        trgt.alpha = 1.0f;

        if (isSkip)
        {
            return;
        }

        float fadeTime = alphaTime_Short;
        // For example, op 1 gives 0.5 s, op 2 gives 0.1 s and op 750 gives 0.75 s. Negative values
        // leave alpha at 1 and skip the fade.
        switch (opt)
        {
            case 1:
                fadeTime = alphaTime_Slow;
                break;
            case 2:
                fadeTime = alphaTime_Short;
                break;
            default:
                if (opt > 0)
                {
                    fadeTime = (opt / 1000.0f);
                }
                break;
        }
        if (opt > 0)
        {
            trgt.alpha = 0;
            // The tween runs on the texture's parent object from alpha 0 to 1, and the actor waits
            // the same time before it goes on.
            TweenAlpha.Begin(trgt.transform.parent.gameObject, fadeTime, 1.0f);
            actor.StartWaitLoop(fadeTime);
        }
    }

    protected void Set(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {

        // The same instance handles many commands, so every per-command field is reset here before
        // it is used.
        OPTION = option;
        isSkip = systemOption.isSkipToSavePage;

        string filename = string.Empty;
        if (OPTION.ContainsKey("def"))
        {
            filename = OPTION["def"];
        }

        if (target == null)
        {
            target = new Dictionary<string, UITexture>();
        }

        Layer = "BackGround";
        posX = -1;
        posY = -1;
        opt = 0;
        bPlaneTexture = false;
        texture = null;

        bOnlyOn = false;
        if (filename.Length == 0)
        {
            bOnlyOn = true;
        }
        if (OPTION.ContainsKey("p"))
        {
            Layer = "Chara";
        }
        if (OPTION.ContainsKey("l"))
        {
            Layer = OPTION["l"];
        }
        if (OPTION.ContainsKey("op"))
        {
            opt = System.Convert.ToInt32(OPTION["op"]);
        }

        // The layer's UITexture is looked up only on its first use and then cached in target.
        if (!target.ContainsKey(Layer))
        {
            GameObject layer = LayerManager.GetLayer<Layer>(Layer).gameObject;
            if (layer == null)
            {
                target[Layer] = null;
            }
            else
            {
                target[Layer] = layer.transform.GetChild(0).GetComponent<UITexture>();
            }
        }

        trgt = target[Layer];

        if (trgt == null)
        {
            return;
        }

        if (!bOnlyOn)
        {
            // If the layer already shows this file, only alpha and fade are reapplied; the texture
            // is not reloaded and its position is not changed.
            if (StateController.EqualTextureName(Layer, filename))
            {
                SetAlphaAndAnimation();
                return;
            }
            // The name is recorded before any asynchronous load completes, so a repeat of the same
            // command while the load is pending takes the branch above.
            StateController.SetTextureName(Layer, filename);

            // A name defined in Setting.color, or a "#rrggbb" value, is drawn as a white texture
            // tinted with that colour. For example, "#FF8000" gives (1, 128/255, 0). Any
            // characters after the six hex digits are ignored.
            if (Setting.color.ContainsKey(filename))
            {
                color = Setting.color[filename];
                texture = Utility.LoadWhiteTexture();
                bPlaneTexture = true;
            }
            else if (Regex.IsMatch(filename, "^#[0-9a-fA-F]{6}"))
            {
                float r = int.Parse(filename.Substring(1, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
                float g = int.Parse(filename.Substring(3, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
                float b = int.Parse(filename.Substring(5, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
                color = new Color(r, g, b, 1.0f);
                texture = Utility.LoadWhiteTexture();
                bPlaneTexture = true;
            }
            else
            {
                // File images load asynchronously: analysis stops here and CallBack resumes it,
                // positions the image and draws it, so this method returns early.
                actor.StopAnalyze();
                ResourceManager.LoadTextureQueue(filename, CallBack);
                return;
            }
        }
        else
        {
            // Keeps the layer's current texture so that centring in SetPosition uses its size.
            texture = trgt.mainTexture;
        }

        SetPosition();
        ToDrawAction();
    }

    protected void Erase(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        // "def" is required for an erase and must parse as an integer; it selects the fade with
        // the same codes as "op" on show.
        int opt = System.Convert.ToInt32(option["def"]);

        if (target == null)
        {
            target = new Dictionary<string, UITexture>();
        }

        // Erasing targets the Chara layer unless "l" names another one.
        string layerName = "Chara";
        if (option.ContainsKey("l"))
        {
            layerName = option["l"];
        }

        if (!target.ContainsKey(layerName))
        {
            GameObject layer = LayerManager.GetLayer<Layer>(layerName).gameObject;
            if (layer == null)
            {
                target[layerName] = null;
            }
            else
            {
                target[layerName] = layer.transform.GetChild(0).GetComponent<UITexture>();
            }
        }

        UITexture eraseTarget = target[layerName];

        if (eraseTarget == null)
        {
            return;
        }

        // While skipping, or with a fade of 0, the image is hidden at once. Otherwise alpha tweens
        // to 0 on the parent and the actor waits for the fade; a negative value falls back to 0.1
        // s.
        if (systemOption.isSkipToSavePage)
        {
            eraseTarget.alpha = 0;
        }
        else if (opt == 0)
        {
            eraseTarget.alpha = 0;
        }
        else
        {
            float fadeTime = alphaTime_Short;
            switch (opt)
            {
                case 1:
                    fadeTime = alphaTime_Slow;
                    break;
                case 2:
                    fadeTime = alphaTime_Short;
                    break;
                default:
                    if (opt > 0)
                    {
                        fadeTime = (opt / 1000.0f);
                    }
                    break;
            }
            TweenAlpha.Begin(eraseTarget.transform.parent.gameObject, fadeTime, 0.0f);
            actor.StartWaitLoop(fadeTime);
        }
    }
}//Command
} // namespace
