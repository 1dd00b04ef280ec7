/*
 * Writes a speaker name into the current name text layer. Do draws at once with StateController's
 * current name colour. Skip records the last name command and the colour current at that moment
 * for each name layer, and OnSkipFinish draws each recorded name once and then drops both
 * dictionaries. _Do optionally moves the layer, clears it, applies an "r,g,b" colour override and
 * aligns the text before appending it.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ScenarioEngine.Plugin
{
public class SetName : Plugin
{
    private const string NAME_COLOR = "_SetName_Color";
    private Dictionary<TextLayer, Dictionary<string, string>> skipItems = new Dictionary<TextLayer, Dictionary<string, string>>();
    private Dictionary<TextLayer, Color> skipItemColors = new Dictionary<TextLayer, Color>();

    public SetName(Actor actor)
        : base(actor)
    {

    }

    public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        var layer = LayerManager.GetCurrentNameLayer<TextLayer>();
        this.skipItems[layer] = option;
        // The colour is captured at skip time, so the replay uses the colour that was current when
        // the command was skipped.
        this.skipItemColors[layer] = StateController.nameColor;
    }

    public override void OnSkipFinish()
    {
        if (this.skipItems.Count == 0)
        {
            return;
        }
        foreach (var item in this.skipItems)
        {
            _Do(item.Key, this.skipItemColors[item.Key], item.Value);
        }
        this.skipItems = null;
        this.skipItemColors = null;
    }

    public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
        _Do(LayerManager.GetCurrentNameLayer<TextLayer>(), StateController.nameColor, option);
    }
    public void _Do(TextLayer nameLayer, Color color, Dictionary<string, string> option)
    {
        string str = string.Empty;
        int posX = 0;
        int posY = 0;

        if (option.ContainsKey("def"))
        {
            str = option["def"];
        }
        if (option.ContainsKey("p"))
        {
            string pos = option["p"];

            string[] posList = pos.Split(new char[] { ',' });
            // "p" must be two comma-separated integers; Y is negated when it becomes the layer's
            // absolute base.
            posX = System.Convert.ToInt32(posList[0]);
            posY = System.Convert.ToInt32(posList[1]);

            nameLayer.SetAbsoluteBase(posX, -posY);
        }
        nameLayer.Clear();

        if (option.ContainsKey("c"))
        {
            var rgb = option["c"].Split(',');
            color = Utility.CreateColor(rgb[0], rgb[1], rgb[2]);
        }
        var characters = StateController.CreateCharacters(str, color);

        // "r" shifts the base left by the total cell width so the name ends at the base, and "c"
        // shifts it by half. For example, widths summing to 120 with "c" give -60; any other value
        // gives 0.
        if (option.ContainsKey("a"))
        {
            var align = option["a"];
            float width = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                width += characters[i].cellWidth;
            }
            if (align == "r")
            {
                nameLayer.SetBaseX(-width);
            }
            else if (align == "c")
            {
                nameLayer.SetBaseX(-width / 2);
            }
            else
            {
                nameLayer.SetBaseX(0);
            }
        }

        nameLayer.AppendLeft(characters);
    }

} // SetName
} // namespace
