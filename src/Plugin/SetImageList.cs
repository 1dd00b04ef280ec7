/*
 * Shows a set of images at once on one layer, such as layered character parts. "def" is a
 * comma-separated list of files, and each file goes to the layer's UITexture at the same position
 * in depth order. Set sorts the layer's UITextures by depth, pauses the actor, and queues up to
 * five loads with fixed-index callbacks. CallBack counts the results and, once all have arrived,
 * resumes the actor, positions the images from the first texture and draws them. Erase hides every
 * UITexture on the layer, and Skip and OnSkipFinish record and replay commands per layer in the
 * same way as the single-image command.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ScenarioEngine.Plugin
{
public class SetImageList : Plugin
{
    private const string SKIP_SET = "_SetImageList_Set";
    private const string SKIP_ERASE = "_SetImageList_Erase";

    private string Layer;
    private int posX;
    private int posY;

    /// <summary>
    /// One slot per queued file, filled by index as the load callbacks arrive.
    /// </summary>
    private Texture[] texture;

    private ScriptsParameter sp;

    private bool bOnlyOn;
    private bool isSkip;
    /// <summary>
    /// Selects whether Set and CallBack pause the actor's skip (StopSkip/StartSkip) or its analysis
    /// (StopAnalyze/StartAnalyze).
    /// </summary>
    private bool isOnSkipFinish;
    private Dictionary<string, string> OPTION;

    //changed image panel
    private UITexture[] trgt;
    //const
    const float alphaTime_Slow = 0.5f;
    const float alphaTime_Short = 0.1f;

    private string[] filenames;
    /// <summary>
    /// Number of load callbacks received for the current command; Set resets it to 0 before
    /// queueing.
    /// </summary>
    private int textureLoad;

    /// <summary>
    /// Same per-layer bookkeeping as for single images: the last file command per layer, and the
    /// last bare command or null.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> skipItems = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> skipExItems = new Dictionary<string, Dictionary<string, string>>();
    private bool isFirstSkip = true;

    public SetImageList(Actor actor)
        : base(actor)
    {

    }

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

        var filename = string.Empty;
        if (option.ContainsKey("def"))
        {
            filename = option["def"];
        }
        // An absent, empty or single-character "def" is treated as a bare show or erase with no
        // file list.
        if (string.IsNullOrEmpty(filename) || filename.Length == 1)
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

        // Replays a recorded file list only if it still matches SkipHelper's newest texture for
        // the layer, each time on a new instance.
        foreach (var item in this.skipItems)
        {
            if (!SkipHelper.NewestTexture(item.Key).Equals(item.Value["def"]))
            {
                continue;
            }
            var image = new SetImageList(this.actor);
            image.Set(item.Value, systemOption, false);
            Debugger.Log("image set", item.Value);
        }

        // On the first call, file commands are replayed and the plugin registers for a second
        // callback; bare commands run only on that later call.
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
    /// Stores one loaded texture and returns until all texture.Length loads have reported. For
    /// example, with three files the first two calls return early and the third resumes the actor.
    /// Drawing is skipped if the first texture is null, but the actor is still resumed.
    /// </summary>
    public void CallBack(Texture texture, int index = 0)
    {
        Debugger.Log("SetImageList CallBack : index is ", index);
        this.texture[index] = texture;
        if (++textureLoad < this.texture.Length)
            return;

        if (isOnSkipFinish)
        {
            actor.StartSkip();
        }
        else
        {
            actor.StartAnalyze();
        }
        if (this.texture[0] == null)
        {
            return;
        }
        
        SetPosition();
        ToDrawAction();
    }
    /// <summary>
    /// Fixed-index wrappers that fit the single-argument callback of LoadTextureQueue; there are
    /// five, which caps a list at five files.
    /// </summary>
    public void CallBack0(Texture tex)
    {
        CallBack(tex, 0);
    }

    public void CallBack1(Texture tex)
    {
        CallBack(tex, 1);
    }

    public void CallBack2(Texture tex)
    {
        CallBack(tex, 2);
    }

    public void CallBack3(Texture tex)
    {
        CallBack(tex, 3);
    }

    public void CallBack4(Texture tex)
    {
        CallBack(tex, 4);
    }

    /// <summary>
    /// Positions are relative to Setting.rectForCentering and use the first texture's size. For x:
    /// "c" centres the texture, "l" gives 0, "r" aligns it right, "n/d" centres it at n/d of the
    /// width, and anything else is read as an integer. For example, width 720, "1/3" and a texture
    /// 200 wide give 240 - 100 = 140.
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
                posX = (int)((Setting.rectForCentering.width - texture[0].width) / 2.0f);
            }
            else if (posList[0].CompareTo("l") == 0)
            {
                posX = 0;
            }
            else if (posList[0].CompareTo("r") == 0)
            {
                posX = (int)(Setting.rectForCentering.width - texture[0].width);
            }
            else if (posList[0].Contains("/"))
            {
                string[] posStr = posList[0].Split('/');
                posX = (int)(Setting.rectForCentering.width * posStr[0].ToInt() / posStr[1].ToInt() - texture[0].width / 2);
            }
            else
            {
                posX = posList[0].ToInt();
            }

            // For y: "c" centres the texture, "t" gives 0, "b" aligns it to the bottom, "n/d"
            // centres it at n/d of the height, and anything else is read as an integer.
            if (posList[1].CompareTo("c") == 0)
            {
                posY = (int)((Setting.rectForCentering.height - texture[0].height) / 2.0f);
            }
            else if (posList[1].CompareTo("t") == 0)
            {
                posY = 0;
            }
            else if (posList[1].CompareTo("b") == 0)
            {
                posY = (int)Setting.rectForCentering.height - texture[0].height;
            }
            else if (posList[1].Contains("/"))
            {
                string[] posStr = posList[1].Split('/');
                posY = (int)(Setting.rectForCentering.height * posStr[0].ToInt() / posStr[1].ToInt() - texture[0].height / 2);
            }
            else
            {
                posY = posList[1].ToInt();
            }
        }
    }

    /// <summary>
    /// Only the first texture's parent is moved. Children that have a loaded texture are shown,
    /// tinted white and scaled, and the remaining children are hidden.
    /// </summary>
    public void ToDrawAction()
    {
        if (!bOnlyOn)
        {
            trgt[0].transform.parent.transform.localPosition = new Vector3(posX, -posY, trgt[0].transform.parent.transform.localPosition.z);

            for (int i = 0; i < trgt.Length; i++)
            {
                if (i < texture.Length)
                {
                    trgt[i].mainTexture = texture[i];
                    trgt[i].gameObject.SetActive(true);
                    trgt[i].color = sp.GetColor(ScriptsParameter.Col.white);
                    ActorUtility.ScaleTexture(trgt[i]);
                }
                else
                {
                    trgt[i].gameObject.SetActive(false);
                }
            }
        }

        trgt[0].transform.parent.gameObject.RefreshPanel();
    }

    protected void Set(Dictionary<string, string> option, Actor.SystemOption systemOption, bool isOnSkipFinish = false)
    {

        OPTION = option;
        isSkip = systemOption.isSkipToSavePage;
        this.isOnSkipFinish = isOnSkipFinish;

        int i;
        string filename = OPTION.ContainsKey("def") ? OPTION["def"] : string.Empty;

        Layer = "BackGround";
        // Unlike single images, the default position is 0,0 rather than a "no position" value, so
        // ToDrawAction always writes the parent position.
        posX = 0;
        posY = 0;
        texture = null;

        sp = new ScriptsParameter();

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

        GameObject layer = LayerManager.GetLayer<Layer>(Layer).gameObject;
        if (layer == null)
        {
            return;
        }

        // Passing true includes inactive children, so parts hidden by an earlier erase or a
        // shorter list can be used again.
        trgt = layer.GetComponentsInChildren<UITexture>(true);
        if (trgt == null)
        {
            return;
        }
        if (trgt.Length == 0)
        {
            return;
        }

        // Array.Sort with a keys array reorders trgt in step with the depth values, so the
        // children end up in ascending depth order.
        int[] deth = new int[trgt.Length];
        for (i = 0; i < trgt.Length; i++)
        {
            deth[i] = trgt[i].depth;
        }
        System.Array.Sort(deth, trgt);

        if (!bOnlyOn)
        {
            filenames = filename.Split(new char[] { ',' });
            // If the same list is already shown, only the number of active children is adjusted;
            // nothing is reloaded or moved.
            if (StateController.EqualTextureName(Layer, filename))
            {
                for (i = 0; i < trgt.Length; i++)
                {
                    if (i < filenames.Length)
                    {
                        trgt[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        trgt[i].gameObject.SetActive(false);
                    }
                }
                return;
            }
            StateController.SetTextureName(Layer, filename);

            if (isOnSkipFinish)
            {
                actor.StopSkip();
            }
            else
            {
                actor.StopAnalyze();
            }
            System.Action<Texture>[] callback = { CallBack0, CallBack1, CallBack2, CallBack3, CallBack4 };
            // The number of loads is the smaller of the file count and five; any extra file names
            // are ignored.
            texture = new Texture[System.Math.Min(filenames.Length, callback.Length)];
            textureLoad = 0;
            for (i = 0; i < texture.Length; i++)
            {
                texture[i] = null;
                ResourceManager.LoadTextureQueue(filenames[i], callback[i]);
            }
            return;
        }

        // A bare show keeps the first child's current texture, so that SetPosition has a size to
        // work with.
        texture = new Texture[] { trgt[0].mainTexture };
        SetPosition();
        ToDrawAction();
    }

    /// <summary>
    /// Unlike single images, erasing has no fade: every UITexture on the layer (Chara unless "l" is
    /// given) is deactivated at once.
    /// </summary>
    protected void Erase(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        int i;
        string layerName = "Chara";
        if (option.ContainsKey("l"))
        {
            layerName = option["l"];
        }

        GameObject layer = LayerManager.GetLayer<Layer>(layerName).gameObject;
        if (layer == null)
        {
            return;
        }

        UITexture[] eraseTargets = layer.GetComponentsInChildren<UITexture>(true);
        if (eraseTargets == null)
        {
            return;
        }

        for (i = 0; i < eraseTargets.Length; i++)
        {
            eraseTargets[i].gameObject.SetActive(false);
        }
    }
} // SetImageList
} //namespace
