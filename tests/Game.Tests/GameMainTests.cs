// Issue 9: GameMain around the engine: autosave/resume, backlog, menu, auto-read/skip, wing and crystal gates, commands, errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameMainTests
	{
		/// <summary>
		/// Gate is the script with the chapter's wing gate and Door the one with the sapphire door.
		/// NextScript is the first line shown once the wing gate has been passed.
		/// </summary>
		const string GM = "GameMain/", Layers = GM + "ScenarioEngine/RootLayer/", Touch = GM + "TouchArea", P = "GamePopupUIRoot(Clone)/PopupRoot/",
			Dialog = P + "TwoButtonPopup(Clone)/", Menu = P + "GameMenuPopup(Clone)/", Log = GM + "BackLogPopup(Clone)/", Start = "TopMenu/Top/Menu/GameStart",
			B = GM + "Buttons/", LogText = Log + "Panel/Contents/LogText", Gate = "main/nm_000.txt", Door = "main/nm_001.txt",
			NextScript = "「明天放假，要去哪裡呢？」";
		// The page before the chapter's wing gate, and before the sapphire door (in a save that has not yet shown nm_001's `_pass_` line).
		const int GatePage = 12, DoorPage = 5;

		static DataManager Data { get { return DataManager.GetDataManager(); } }
		static int Page { get { return Data.autoSaveData.Page; } }
		/// <summary>
		/// Counts pocket plus stock wings on the client, to compare with the server's Pocket plus
		/// Stock.
		/// </summary>
		static int Wings { get { return Data.limiterItems.WingNum + Data.limiterItems.StockWingNum; } }
		/// <summary>
		/// The number of popups currently open, counted as the children of PopupRoot.
		/// </summary>
		static int Popups() { return Player.Find(P.TrimEnd('/')).transform.childCount; }
		/// <summary>
		/// The first server user, which is the one Play registers.
		/// </summary>
		static GameServer.User Me(World w) { return w.Server.State.Users[0]; }

		// The text shown on a text layer, in reading order; the textures shown on an image layer.
		static string Text(string layer = "Text")
		{
			// Keeps only visible labels (alpha above 0). They are ordered top to bottom by the
			// parent's y (negated so higher comes first), then left to right by x, and their texts
			// are joined.
			return string.Concat(Player.Find(Layers + layer).GetComponentsInChildren<UILabel>().Where(l => l.alpha > 0)
				.OrderBy(l => -l.transform.parent.localPosition.y).ThenBy(l => l.transform.parent.localPosition.x).Select(l => l.text));
		}
		static string[] Textures(string layer)
		{
			// Only layer textures that have a mainTexture are counted, reported by texture name.
			return Player.Find(Layers + layer).GetComponentsInChildren<UITexture>().Where(t => t.mainTexture != null).Select(t => t.mainTexture.name).ToArray();
		}

		// GameMain at a script (else the first one), loaded by itself for a new player, or through TopMenu's start
		// button for a registered one whose server record holds these wings and crystals.
		static World Play(string script = null, bool registered = false, int pocket = 4, int stock = 0, int crystal = 0, bool autoUse = true, Action setup = null, int page = 1)
		{
			var w = new World();
			// Starts from the first scene and runs half a second before anything else uses the
			// managers.
			Application.LoadLevel(0);
			Player.Run(0.5f);
			if (registered)
			{
				var api = new GameObject("Regist").AddComponent<APICallUserRegist>();
				// Registration runs against the World's server, so afterwards Me(w) exists and its
				// wing and crystal fields can be overwritten.
				api.StartCoroutine(api.Call());
				Player.Run(1f);
				GameServer.User me = Me(w);
				me.Pocket = pocket; me.Stock = stock; me.Crystal = crystal; me.DailyDay = w.Server.Clock().AddHours(-4).ToString("yyyyMMdd");
				// A registered player enters GameMain through TopMenu's start button, so TopMenu
				// must be shown first.
				TopMenu(w);
				// With autoUse false, a wing gate asks before spending, as in the asked-gate
				// theory.
				Data.systemSaveData.setAutoUseWing(autoUse);
			}
			// The page argument picks where in the script the game resumes. GatePage and DoorPage
			// leave the next touch on the gate or the door.
			if (script != null) Data.autoSaveData.setSavePosition(1, 1, script, page, "", "", new Dictionary<string, string>());
			if (setup != null) setup();
			// Either route must end with a page written out and waiting for a touch before the
			// test acts.
			if (registered) w.Tap(Start, 0.1f); else w.Load("GameMain", 0.1f);
			Until(Waiting);
			return w;
		}

		static void TopMenu(World w) { w.Load("TopMenu", 0.1f); Until(() => World.Shown(Start)); }

		// The page is written out and waits for a touch.
		static bool Waiting()
		{
			var se = World.Shown(GM + "ScenarioEngine") ? Player.Find(GM + "ScenarioEngine").GetComponent<ScenarioEngine.ScenarioEngine>() : null;
			// Waiting: the engine object is shown and started, and its actor is stopped until a
			// touch.
			return se != null && se.hasStarted && se.actor.isStopUntilTouch;
		}

		// No page turns by itself (after a turn already asked for).
		static int Stays() { Until(Waiting); int p = Page; Player.Run(3f); Assert.Equal(p, Page); return p; }

		static void Turn(World w) { w.Tap(Touch, 0.1f); Until(Waiting); }

		/// <summary>
		/// An upward flick of 300 on the touch area is the gesture that opens the backlog.
		/// </summary>
		static void Backlog(World w) { UICamera.Flick(w.Find(Touch), 0, 300); Player.Run(0.5f); }

		static void Scene(string name) { Until(() => Application.loadedLevelName == name && World.Shown(name)); }

		static void Until(Func<bool> done)
		{
			// Polls in 0.1-second steps, at most 100 times (10 seconds). The final assert turns a
			// timeout into a test failure.
			for (int i = 0; i < 100 && !done(); i++) Player.Run(0.1f);
			Assert.True(done());
		}

		[Fact]
		public void AutosaveResumesAtTheSavedPageAfterTopMenu()
		{
			using (var w = Play(null, true))
			{
				// Four turns, then the menu's main-menu button leaves for TopMenu. Pressing start
				// again must restore text, background, both character layers, the page number and
				// the backlog.
				for (int i = 0; i < 4; i++) Turn(w);
				int page = Page;
				w.Tap(B + "MenuButton");
				w.Tap(Menu + "MainMenuButton", 0.1f);
				Until(() => World.Shown(Start) && !World.Shown(Menu));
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
				Backlog(w);	// the history saved before leaving came back
				Assert.Contains("放學的鐘聲響起", w.Label(LogText));
			}
		}

		[Fact]
		public void FlickUpOpensTheBacklogWithPagesAndSpeakers()
		{
			using (var w = Play())
			{
				for (int i = 0; i < 3; i++) Turn(w);
				Backlog(w);
				// Each page's text is followed by a blank line and a dashed separator. A spoken
				// page starts with the speaker's name and a colon on a line of its own, so these
				// three entries are the pages turned so far.
				Assert.Equal("放學的鐘聲響起，教室裡只剩下夕陽的餘暉。\n\n----------\n\n美咲:\n「唯，一起回家吧？\n今天的風好舒服喔。」\n\n----------\n\n健二:\n「喂──等等我啊！」\n\n",
					w.Label(LogText));
				w.Tap(Touch);
				Assert.Equal("「哇！地震嗎！？」", Text());	// held under the backlog
				w.Tap(Log + "OKButton");
				Assert.False(World.Shown(Log));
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
				w.Tap(B + "MenuButton");
				Assert.Equal("(nm000)", w.Label(Menu + "ChapterLabel"));
				// While the menu is open, a second menu tap and the bar's backlog button do
				// nothing: one popup stays open and no backlog is shown.
				w.Tap(B + "MenuButton");	// one popup at a time
				w.Tap(B + "BackLogButton");
				Assert.Equal(1, Popups());
				Assert.False(World.Shown(Log));
				// World.Printed captures output, so the guide is seen as an OpenURL line. Opening
				// it also closes the menu.
				Assert.Contains("OpenURL " + DataManager.URL_UserGuideTop, World.Printed(() => w.Tap(Menu + "UserGuideButton")));
				Assert.False(World.Shown(Menu));
				w.Tap(B + "MenuButton");
				w.Tap(Menu + "BackLogButton");
				Assert.Contains("放學的鐘聲響起", w.Label(LogText));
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
				w.Tap(B + "AutoOnButton", 4f);
				// Auto-read must turn at least three pages in 4 seconds. The message reports how
				// many it did turn.
				Assert.True(Page >= p + 3, "auto-read turned " + (Page - p));
				w.Tap(B + "AutoOffButton");
				p = Stays();
				w.Tap(B + "SkipButton", 0.1f);
				// The skip button toggles, and its label shows the state on two lines.
				Assert.Equal("SKIP\nON", w.Label(B + "SkipButton/Label"));
				Player.Run(3f);
				Assert.True(Page >= p + 3, "skip turned " + (Page - p));
				w.Tap(B + "SkipButton", 0.1f);
				Assert.Equal("SKIP\nOFF", w.Label(B + "SkipButton/Label"));
				Stays();
			}
		}

		[Fact]
		public void PocketWingIsSpentByItselfAndReachesTheServer()
		{
			using (var w = Play(Gate, true, page: GatePage))
			{
				// autoUse is on by default in Play, so the pocket wing is spent without asking.
				// The wing-fall effect plays on the engine layers and WingNum drops from 4 to 3.
				w.Tap(Touch, 0.5f);
				Assert.True(World.Shown(Layers + "UseWing(Clone)/WingFall"));
				Assert.Equal(3, Data.limiterItems.WingNum);
				Until(() => Text() == NextScript);
				// The chapter's _se_cp_ flag set to "1" records the chapter as paid.
				Assert.Equal("1", Data.gameRootData.Flags["_se_cp_main/nm_000"]);
				TopMenu(w);
				// The server record shows the spend after a TopMenu visit.
				Assert.Equal(3, Me(w).Pocket);
			}
		}

		[Theory]
		[InlineData(2, 0, "", "PocketNum")]
		[InlineData(0, 3, "Stock", "StockNum")]
		public void AskedWingGateSpendsOnYesAndLeavesOnNo(int pocket, int stock, string kind, string label)
		{
			// n is the total number of wings. The pocket case starts at 2 and shows "2⇒1" on
			// PocketNum; the stock case starts at 3 and uses the Stock-prefixed popups and
			// StockNum.
			int n = pocket + stock;
			using (var w = Play(Gate, true, pocket, stock, 0, false, page: GatePage))
			{
				w.Tap(Touch);
				string ask = P + "Use" + kind + "WingPopup(Clone)/", done = P + "CompleteUse" + kind + "WingPopup(Clone)/";
				// The new count is wrapped in NGUI color codes, red, then back to white.
				Assert.Equal(n + "⇒[FF0000]" + (n - 1) + "[FFFFFF]", w.Label(ask + label));
				w.Tap(ask + "YesButton");
				Assert.Equal((n - 1) + "根", w.Label(done + label));
				// The completion popup already sits over the page after the gate.
				Assert.Equal("兩人並肩走出了教室。", Text());
				w.Tap(done + "OKButton", 0.1f);
				Until(() => Text() == NextScript);
				TopMenu(w);
				Assert.Equal(n - 1, Me(w).Pocket + Me(w).Stock);
				Assert.Equal(n - 1, Wings);
			}
			// Second run with the same record: No leaves to TopMenu and the wing count is still n.
			using (var w = Play(Gate, true, pocket, stock, 0, false, page: GatePage))
			{
				w.Tap(Touch);
				w.Tap(P + "Use" + kind + "WingPopup(Clone)/NoButton", 0.1f);
				Scene("TopMenu");
				Assert.Equal(n, Wings);
			}
		}

		[Fact]
		public void WithoutWingsACancelledPurchaseSpendsNothing()
		{
			// With no pocket and no stock wings, the gate offers a purchase instead.
			using (var w = Play(Gate, true, 0, page: GatePage))
			{
				w.Tap(Touch);
				w.Tap(P + "BuyWingPopup(Clone)/BuyButton", 0.1f);
				// The purchase fails: a message whose text starts with the failure notice appears,
				// and the buy popup closes.
				Until(() => World.Shown(Dialog + "Mess"));	// the store stand-in cancels
				Assert.StartsWith("購入手續失敗", w.Label(Dialog + "Mess"));
				Assert.False(World.Shown(P + "BuyWingPopup(Clone)"));
				w.Tap(Dialog + "LeftButton");
				// Dismissing the failure brings the buy popup back exactly once.
				Assert.Equal(1, Popups());	// asked again, once
				w.Tap(P + "BuyWingPopup(Clone)/MenuButton", 0.1f);
				Scene("TopMenu");
				// Server and client both end with zero wings, so nothing was spent on either side.
				Assert.Equal(0, Me(w).Pocket + Me(w).Stock + Wings);
			}
		}

		[Fact]
		public void EnoughCrystalsOpenTheDoorOnOK()
		{
			// 5 crystals against a door that asks for 3. OK spends them, leaving 2 on the client
			// and, after TopMenu, 2 on the server.
			using (var w = Play(Door, true, 4, 0, 5, page: DoorPage))
			{
				// Gives the door popup 1.5 seconds to open.
				w.Tap(Touch, 1.5f);
				Assert.Contains("[FF0000]3個", w.Label(P + "UseCrystalPopup(Clone)/Message/NeedText"));
				w.Tap(P + "UseCrystalPopup(Clone)/Buttons/OKButton", 0.1f);
				Until(Waiting);
				Assert.Equal("門開了。", Text());
				Assert.Equal(2, Data.limiterItems.CrystalNum);
				TopMenu(w);
				Assert.Equal(2, Me(w).Crystal);
			}
		}

		[Theory]
		[InlineData("Crystal", "Crystals/Sell/Item1", "Wings")]
		[InlineData("Wing", "Wings/Item1", "Crystals")]
		public void TooFewCrystalsOfferTheShopOnItsTab(string shop, string shown, string hidden)
		{
			// 1 crystal is fewer than the door needs, so NoCrystalPopup appears instead. Each shop
			// button opens Shop on its own tab with the other tab hidden, and no crystal is spent.
			using (var w = Play(Door, true, 4, 0, 1, page: DoorPage))
			{
				w.Tap(Touch, 1.5f);
				w.Tap(P + "NoCrystalPopup(Clone)/Buttons/" + shop + "ShopButton", 0.1f);
				Until(() => World.Shown("Shop/Header/Back"));
				Assert.True(World.Shown("Shop/TabRoot/" + shown) && !World.Shown("Shop/TabRoot/" + hidden));
				Assert.Equal(1, Data.limiterItems.CrystalNum);
			}
		}

		[Theory]
		[InlineData("ReviewButton", true)]
		[InlineData("LaterButton", false)]
		[InlineData("NoButton", true)]
		public void ReviewCommandAsksThenTitleCommandEndsTheGame(string button, bool flagged)
		{
			// nm_002 runs a review command and then a title command on the first touch.
			using (var w = Play("main/nm_002.txt"))
			{
				w.Tap(Touch);
				Assert.Equal("從這裡起，你想前往怎樣的命運…", w.Label(P + "ReviewPopup(Clone)/Title"));
				string printed = World.Printed(() => w.Tap(P + "ReviewPopup(Clone)/" + button, 0.1f));
				// Only ReviewButton prints the market OpenURL.
				Assert.Equal(button == "ReviewButton", printed.Contains("OpenURL market://details?id=com.example.novelapp.zh"));
				// ReviewButton and NoButton record the _review_firstReview flag; LaterButton does
				// not, so the review can be asked again.
				Assert.Equal(flagged, Data.gameRootData.Flags.ContainsKey("_review_firstReview"));
				Scene("Title");	// the first pass ends with titleWithoutSave
				Assert.Equal("main/nm_002.txt", Data.autoSaveData.Filename);	// the continue point is kept
			}
		}

		// Gates already passed stay open: a review once answered and the chapter whose wing was the last spent.
		[Fact]
		public void AnsweredReviewAndPaidChapterAreNotAskedAgain()
		{
			// With the review flag already set, the first touch goes straight to Title and no
			// popup stops it.
			using (var w = Play("main/nm_002.txt", setup: () => Data.gameRootData.Flags["_review_firstReview"] = "1"))
			{
				w.Tap(Touch, 0.1f);
				Scene("Title");	// not stopped by the review popup
			}
			// _last_se_cp_ naming this chapter's flag lets the gate pass with no wings and no
			// popup at all.
			using (var w = Play(Gate, true, 0, setup: () => Data.gameRootData.Flags["_last_se_cp_"] = "_se_cp_main/nm_000", page: GatePage))
			{
				w.Tap(Touch, 0.1f);
				Until(() => Text() == NextScript);
				Assert.Equal(0, Popups());
			}
		}

		[Fact]
		public void BrokenScriptShowsTheErrorDialogThenTitle()
		{
			// A downloaded chapter-1 script that does not parse, where the download leaves it, named in the cached list.
			using (var w = Play("main/broken.txt", setup: () =>
			{
				string cache = Application.temporaryCachePath;
				string[] files = { "Script/define.unity3d", "Script/top.unity3d", "Script/zh/main/broken.unity3d" };
				Directory.CreateDirectory(Path.Combine(cache, "Script/zh/main"));
				// The define and top bundles are copied from the download folder, and the broken
				// script is written next to them.
				foreach (string f in files.Take(2)) File.Copy(Path.Combine(Player.AssetsRoot, "Download", f), Path.Combine(cache, f));
				File.WriteAllText(Path.Combine(cache, files[2]), "壞掉的腳本。\n<j=x op=bad v=1>\n不會出現。\n");
				// Each list line gives the file's actual size and set 1, so all three files count
				// as downloaded and GameMain reads the broken script from the cache.
				File.WriteAllLines(Path.Combine(cache, "resource_files"), files.Select(f => f + "\t" + new FileInfo(Path.Combine(cache, f)).Length + "\t1"));
			}))
			{
				Assert.Equal("壞掉的腳本。", Text());
				// The line before the bad tag is shown. The next touch reaches the tag, which
				// brings up the error dialog, and its left button leads to Title.
				w.Tap(Touch);
				Assert.Equal("請回到標題畫面", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton", 0.1f);
				Scene("Title");
			}
		}
	}
}
