// Issue 9: GameMain around the engine: autosave/resume, backlog, menu, auto-read/skip, wing and crystal gates, commands, errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameMainTests
	{
		const string GM = "GameMain/", Layers = GM + "ScenarioEngine/RootLayer/", P = "GamePopupUIRoot(Clone)/PopupRoot/",
			Dialog = P + "TwoButtonPopup(Clone)/", Menu = P + "GameMenuPopup(Clone)/", Log = GM + "BackLogPopup(Clone)/",
			Start = "TopMenu/Top/Menu/GameStart";

		static DataManager Data { get { return DataManager.GetDataManager(); } }
		static bool Shown(string path) { return Player.Find(path) != null; }
		static int Page { get { return Data.autoSaveData.Page; } }

		// The text shown on a text layer, in reading order.
		static string Text(string layer = "Text")
		{
			GameObject go = Player.Find(Layers + layer);
			return string.Concat(go.GetComponentsInChildren<UILabel>().Where(l => l.alpha > 0)
				.OrderBy(l => -l.transform.parent.localPosition.y).ThenBy(l => l.transform.parent.localPosition.x).Select(l => l.text));
		}

		static string[] Textures(string layer)
		{
			return Player.Find(Layers + layer).GetComponentsInChildren<UITexture>().Where(t => t.mainTexture != null).Select(t => t.mainTexture.name).ToArray();
		}

		// GameMain at a script of its own (else the first one): loaded by itself for a new player, or through
		// TopMenu's start button for a registered one whose server record holds these wings and crystals.
		static World Play(string script = null, bool registered = false, int pocket = 4, int stock = 0, int crystal = 0, bool autoUse = true)
		{
			var w = new World();
			Application.LoadLevel(0);
			Player.Run(0.5f);
			if (registered)
			{
				var api = new GameObject("Regist").AddComponent<APICallUserRegist>();
				api.StartCoroutine(api.Call());
				Player.Run(1f);
				User me = w.Server.State.Users[0];
				me.Pocket = pocket; me.Stock = stock; me.Crystal = crystal;
				me.DailyDay = w.Server.Clock().AddHours(-4).ToString("yyyyMMdd");
				w.Load("TopMenu", 0.1f);
				Until(() => Shown(Start));
				Data.systemSaveData.setAutoUseWing(autoUse);
			}
			if (script != null) Data.autoSaveData.setSavePosition(1, 1, script, 1, "", "", new Dictionary<string, string>());
			if (registered) w.Tap(Start, 0.1f);
			else w.Load("GameMain", 0.1f);
			Until(Waiting);
			return w;
		}

		// The page has been written out and waits for a touch.
		static bool Waiting()
		{
			GameObject go = Player.Find(GM + "ScenarioEngine");
			var se = go == null ? null : go.GetComponent<ScenarioEngine.ScenarioEngine>();
			return se != null && se.hasStarted && se.actor.isStopUntilTouch;
		}

		// A tap that turns the page, then the next page written out.
		static void Turn(World w)
		{
			w.Tap(GM + "TouchArea", 0.1f);
			Until(Waiting);
		}

		static void Scene(string name) { Until(() => Application.loadedLevelName == name && Player.Find(name) != null); }

		// Runs frames until the condition holds (at most `seconds`), then asserts it.
		static void Until(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0; t < seconds && !done(); t += 0.1f) Player.Run(0.1f);
			Assert.True(done());
		}

		static string Printed(Action a)
		{
			TextWriter old = Console.Out;
			var sw = new StringWriter();
			Console.SetOut(sw);
			try { a(); } finally { Console.SetOut(old); }
			return sw.ToString();
		}


		[Fact]
		public void AutosaveResumesAtTheSavedPageAfterTopMenu()
		{
			using (var w = Play(null, true))
			{
				for (int i = 0; i < 4; i++) Turn(w);
				Assert.Equal("四周突然暗了下來……", Text());
				int page = Page;
				w.Tap(GM + "Buttons/MenuButton");
				w.Tap(Menu + "MainMenuButton", 0.1f);
				Until(() => Shown(Start));
				Assert.False(Shown(Menu.TrimEnd('/')));
				w.Tap(Start, 0.1f);
				Until(Waiting);
				Assert.Equal("四周突然暗了下來……", Text());
				Assert.Equal(new[] { "bg_001" }, Textures("BackGround"));
				Assert.Equal(new[] { "misaki_body", "misaki_smile" }, Textures("CharaL"));
				Assert.Equal(new[] { "kenji_body", "kenji_normal" }, Textures("CharaR"));
				Assert.Equal(page, Page);
				Turn(w);
				Assert.Equal("「……剛才那是什麼？」", Text());
				Assert.Equal("美咲", Text("Name"));
				Assert.Equal(page + 1, Page);
				UICamera.Flick(w.Find(GM + "TouchArea"), 0, 300);	// the backlog kept the pages played before
				Player.Run(0.5f);
				Assert.Contains("放學的鐘聲響起", w.Label(Log + "Panel/Contents/LogText"));
			}
		}

		[Fact]
		public void FlickUpOpensTheBacklogWithPagesAndSpeakers()
		{
			using (var w = Play())
			{
				for (int i = 0; i < 3; i++) Turn(w);
				UICamera.Flick(w.Find(GM + "TouchArea"), 0, 300);
				Player.Run(0.5f);
				Assert.Equal("放學的鐘聲響起，教室裡只剩下夕陽的餘暉。\n\n----------\n\n美咲:\n「唯，一起回家吧？\n今天的風好舒服喔。」\n\n----------\n\n健二:\n「喂──等等我啊！」\n\n",
					w.Label(Log + "Panel/Contents/LogText"));
				w.Tap(GM + "TouchArea");
				Assert.Equal("「哇！地震嗎！？」", Text());	// stopped under the backlog
				w.Tap(Log + "OKButton");
				Assert.False(Shown(Log.TrimEnd('/')));
				Turn(w);
				Assert.Equal("四周突然暗了下來……", Text());
			}
		}

		[Fact]
		public void MenuOpensBacklogAndUserGuideOnce()
		{
			using (var w = Play())
			{
				Turn(w);
				w.Tap(GM + "Buttons/MenuButton");
				Assert.Equal("(nm000)", w.Label(Menu + "ChapterLabel"));
				w.Tap(GM + "Buttons/MenuButton");
				w.Tap(GM + "Buttons/BackLogButton");
				Assert.Equal(1, Player.Find(P.TrimEnd('/')).transform.childCount);
				Assert.False(Shown(Log.TrimEnd('/')));
				Assert.Contains("OpenURL " + DataManager.URL_UserGuideTop, Printed(() => w.Tap(Menu + "UserGuideButton")));
				Assert.False(Shown(Menu.TrimEnd('/')));
				w.Tap(GM + "Buttons/MenuButton");
				w.Tap(Menu + "BackLogButton");
				Assert.False(Shown(Menu.TrimEnd('/')));
				Assert.Contains("放學的鐘聲響起", w.Label(Log + "Panel/Contents/LogText"));
				w.Tap(Log + "OKButton");
				Turn(w);
				Assert.Equal("「喂──等等我啊！」", Text());
			}
		}

		[Fact]
		public void AutoReadAndSkipTurnPagesUntilTurnedOff()
		{
			using (var w = Play())
			{
				int p = Page;
				w.Tap(GM + "Buttons/AutoOnButton", 4f);
				Assert.True(Page >= p + 3, "auto-read turned " + (Page - p));
				w.Tap(GM + "Buttons/AutoOffButton");
				Until(Waiting);	// a turn already asked for still comes
				p = Page;
				Player.Run(3f);
				Assert.Equal(p, Page);
				w.Tap(GM + "Buttons/SkipButton", 0.1f);
				Assert.Equal("SKIP\nON", w.Label(GM + "Buttons/SkipButton/Label"));
				Player.Run(3f);
				Assert.True(Page >= p + 3, "skip turned " + (Page - p));
				w.Tap(GM + "Buttons/SkipButton", 0.1f);
				Assert.Equal("SKIP\nOFF", w.Label(GM + "Buttons/SkipButton/Label"));
				Until(Waiting);
				p = Page;
				Player.Run(3f);
				Assert.Equal(p, Page);
			}
		}

		[Fact]
		public void PocketWingIsSpentByItselfAndReachesTheServer()
		{
			using (var w = Play("main/gt_001.txt", true))
			{
				Assert.Equal("第一章的最後一頁。", Text());
				w.Tap(GM + "TouchArea", 0.5f);
				Assert.True(Shown(Layers + "UseWing(Clone)/WingFall"));
				Assert.Equal(3, Data.limiterItems.WingNum);
				Until(Waiting);
				Assert.Equal("第二章。", Text());
				Assert.Equal("1", Data.gameRootData.Flags["_se_cp_main/gt_001"]);
				Until(() => !Shown(Layers + "UseWing(Clone)"), 5f);
				w.Load("TopMenu", 0.1f);
				Until(() => Shown(Start));
				Assert.Equal(3, w.Server.State.Users[0].Pocket);
			}
		}

		[Theory]
		[InlineData(2, 0, "UseWingPopup", "PocketNum", "2⇒[FF0000]1[FFFFFF]", "CompleteUseWingPopup", "PocketNum", "1根")]
		[InlineData(0, 3, "UseStockWingPopup", "StockNum", "3⇒[FF0000]2[FFFFFF]", "CompleteUseStockWingPopup", "StockNum", "2根")]
		public void AskedWingGateSpendsOnYes(int pocket, int stock, string ask, string askLabel, string askText, string done, string doneLabel, string doneText)
		{
			using (var w = Play("main/gt_001.txt", true, pocket, stock, 0, false))
			{
				w.Tap(GM + "TouchArea");
				Assert.Equal(askText, w.Label(P + ask + "(Clone)/" + askLabel));
				w.Tap(P + ask + "(Clone)/YesButton");
				Assert.Equal(doneText, w.Label(P + done + "(Clone)/" + doneLabel));
				Assert.Equal("第一章的最後一頁。", Text());
				w.Tap(P + done + "(Clone)/OKButton", 0.1f);
				Until(Waiting);
				Assert.Equal("第二章。", Text());
				w.Load("TopMenu", 0.1f);
				Until(() => Shown(Start));
				User me = w.Server.State.Users[0];
				Assert.Equal(pocket + stock - 1, me.Pocket + me.Stock);
				Assert.Equal(pocket + stock - 1, Data.limiterItems.WingNum + Data.limiterItems.StockWingNum);
			}
		}

		[Fact]
		public void NoAtTheWingGateGoesToTopMenu()
		{
			using (var w = Play("main/gt_001.txt", true, 2, 0, 0, false))
			{
				w.Tap(GM + "TouchArea");
				w.Tap(P + "UseWingPopup(Clone)/NoButton", 0.1f);
				Scene("TopMenu");
				Assert.Equal(2, Data.limiterItems.WingNum);
			}
		}

		[Fact]
		public void WithoutWingsACancelledPurchaseSpendsNothing()
		{
			using (var w = Play("main/gt_001.txt", true, 0))
			{
				w.Tap(GM + "TouchArea");
				w.Tap(P + "BuyWingPopup(Clone)/BuyButton", 0.1f);
				Until(() => Shown(Dialog + "Mess"));	// the store stand-in cancels
				Assert.StartsWith("購入手續失敗", w.Label(Dialog + "Mess"));
				Assert.False(Shown(P + "BuyWingPopup(Clone)"));
				w.Tap(Dialog + "LeftButton");
				Assert.Equal(1, Player.Find(P.TrimEnd('/')).transform.childCount);	// asked again, once
				Assert.Equal(0, Data.limiterItems.WingNum + Data.limiterItems.StockWingNum);
				w.Tap(P + "BuyWingPopup(Clone)/MenuButton", 0.1f);
				Scene("TopMenu");
				Assert.Equal(0, w.Server.State.Users[0].Stock);
			}
		}

		[Fact]
		public void EnoughCrystalsOpenTheDoorOnOK()
		{
			using (var w = Play("main/gt_011.txt", true, 4, 0, 5))
			{
				Assert.Equal("門前。", Text());
				w.Tap(GM + "TouchArea", 1.5f);
				Assert.Contains("[FF0000]3個", w.Label(P + "UseCrystalPopup(Clone)/Message/NeedText"));
				w.Tap(P + "UseCrystalPopup(Clone)/Buttons/OKButton", 0.1f);
				Until(Waiting);
				Assert.False(Shown(P + "UseCrystalPopup(Clone)"));
				Assert.Equal(2, Data.limiterItems.CrystalNum);
				Assert.Equal("門開了。", Text());
				w.Load("TopMenu", 0.1f);
				Until(() => Shown(Start));
				Assert.Equal(2, w.Server.State.Users[0].Crystal);
			}
		}

		[Theory]
		[InlineData("CrystalShopButton", "Shop/TabRoot/Crystals/Sell/Item1", "Shop/TabRoot/Wings")]
		[InlineData("WingShopButton", "Shop/TabRoot/Wings/Item1", "Shop/TabRoot/Crystals")]
		public void TooFewCrystalsOfferTheShopOnItsTab(string button, string shown, string hidden)
		{
			using (var w = Play("main/gt_011.txt", true, 4, 0, 1))
			{
				w.Tap(GM + "TouchArea", 1.5f);
				w.Tap(P + "NoCrystalPopup(Clone)/Buttons/" + button, 0.1f);
				Until(() => Shown("Shop/Header/Back"));
				Assert.True(Shown(shown) && !Shown(hidden));
				Assert.Equal(1, Data.limiterItems.CrystalNum);
			}
		}

		[Theory]
		[InlineData("ReviewButton", true)]
		[InlineData("LaterButton", false)]
		[InlineData("NoButton", true)]
		public void ReviewCommandAsksThenTitleCommandEndsTheGame(string button, bool flagged)
		{
			using (var w = Play("main/gt_002.txt"))
			{
				Assert.Equal("第二章。", Text());
				w.Tap(GM + "TouchArea");
				Assert.Equal("從這裡起，你想前往怎樣的命運…", w.Label(P + "ReviewPopup(Clone)/Title"));
				string printed = Printed(() => w.Tap(P + "ReviewPopup(Clone)/" + button, 0.1f));
				Until(Waiting);
				Assert.Equal(button == "ReviewButton", printed.Contains("OpenURL market://details?id=com.example.novelapp.zh"));
				Assert.Equal("評價之後。", Text());
				Assert.Equal(flagged, Data.gameRootData.Flags.ContainsKey("_review_firstReview"));
				w.Tap(GM + "TouchArea", 0.1f);
				Scene("Title");
				Assert.Equal("main/nm_000.txt", Data.autoSaveData.Filename);
				Assert.Equal(1, Data.autoSaveData.Page);
			}
		}

		[Fact]
		public void BrokenScriptShowsTheErrorDialogThenTitle()
		{
			using (var w = Play("main/gt_021.txt"))
			{
				w.Tap(GM + "TouchArea");
				Assert.Equal("請回到標題畫面", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton", 0.1f);
				Scene("Title");
			}
		}
	}
}
