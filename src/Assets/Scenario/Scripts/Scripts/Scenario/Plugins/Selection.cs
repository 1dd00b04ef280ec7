/*
 * Shows the next N choice texts as prefabs in a new front layer and stops analysis until one is
 * picked. The pick writes its zero-based index to flag 999 in the autosave, removes the layer and
 * resumes. Skipping only consumes those N tokens.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class Selection : Plugin {
	// 選んだ番号（0から）を入れるスロットフラグ。<チェック=..> は <i999=0> になる
	public const string FLAG = "999";

	public Selection (Actor actor) : base(actor)
	{
	}

	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		TakeTexts(option);
	}

	// <b=N> の後の N 個の <b txt=..> を Setting.selection の "def" の prefab で並べる
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		List<string> texts = TakeTexts(option);
		Setting.Selection setting = Setting.selection.Find(s => s.name == Setting.DEFAULT_KEY);
		Layer parent = LayerManager.CreateFrontLayer();
		parent.name = "Selection";	// 選択肢の場所を名前で指せるように（登録名はそのまま）
		actor.StopAnalyze();

		for (int i = 0; i < texts.Count; i++) {
			// Copied so that each callback keeps its own index instead of the shared loop
			// variable.
			int index = i;
			var item = Utility.InstantiatePrefabFromResource<global::ScenarioEngine.Selection>(setting.prefabName, parent.gameObject);
			item.name = "Option" + (i + 1);
			// With numOfColumn 0 or less the columns fit the screen width. For example, width 640,
			// item width 200 and padding 20 give 640/220 = 2 columns, so the third item (i=2) goes
			// to row 1, column 0.
			int column = setting.numOfColumn > 0 ? setting.numOfColumn : Math.Max(1, (int)(Setting.width / Math.Max(1f, item.width + item.padding.x)));
			item.x += (i % column) * (item.width + item.padding.x);
			item.y -= (i / column) * (item.height + item.padding.y);
			item.OnStartSelection(parent, texts[i], () => {
				SaveData.autosave.flags[FLAG] = index.ToString();
				LayerManager.RemoveLayer(parent);
				actor.StartAnalyze();
			}, texts.Count, i);
		}
	}

	private List<string> TakeTexts (Dictionary<string, string> option)
	{
		List<string> texts = new List<string>();
		int count = Convert.ToInt32(option["def"]);
		for (int i = 0; i < count; i++) {
			texts.Add(actor.NextToken().option["txt"]);
		}
		return texts;
	}
}
} // end of namesapce
