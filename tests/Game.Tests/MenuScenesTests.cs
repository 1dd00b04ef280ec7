// Issue 11: ChapterJump, Illustration and MailBox scenes (reached from TopMenu).
using System;
using System.Collections.Generic;
using System.IO;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuScenesTests
	{
		/// <summary>
		/// L1 holds the first chapter list's rows; TS holds the Tamaki stills grid.
		/// </summary>
		const string L1 = "ChapterJump/MoveRoot/List1/", TS = "Illustration/MoveRoot/TamakiStill/";

		static DataManager Setup(int crystals, params string[] flags)
		{
			DataManager dm = DataManager.GetDataManager();
			// Replaces the limiter items with only a crystal count. Each given flag is set to "1",
			// marking that chapter as seen.
			dm.limiterItems.setDictionaryObjects(new Dictionary<string, object> { { "CrystalNum", crystals } });
			foreach (string f in flags) dm.gameRootData.Flags[f] = "1";
			return dm;
		}

		// The saved game as a fresh start reads it.
		static DataManager Reload(World w)
		{
			// Restarts the player on the World's saved data, so the asserts read what was
			// persisted rather than what is in memory.
			Player.Start(w.Data);
			return DataManager.GetDataManager();
		}

		// Checks the open popup's title, then presses one of its buttons.
		static void Popup(string title, string button = "LeftButton")
		{
			// Takes the first TwoButtonPopup under the popup root, checks its title and taps the
			// chosen button. One second is then run so the result settles.
			Transform p = CommonManager.GetInstance().popupRoot.GetComponentInChildren<TwoButtonPopup>().transform;
			Assert.Equal(title, p.Find("Title").GetComponent<UILabel>().text);
			UICamera.Tap(p.Find(button).gameObject);
			Player.Run(1f);
		}

		[Fact]
		public void ChapterJumpSpendsCrystalsOnAnOpenedChapterAndJumps()
		{
			using (var w = new World())
			{
				// 200 crystals with chapter nm_001 seen. The jump to Chapter1 leaves 50, a cost of
				// 150 crystals.
				DataManager dm = Setup(200, "_se_cp_main/nm_001");
				dm.historyData.Save(new List<ScenarioEngine.History.Item> { new ScenarioEngine.History.Item("環", "早安") });
				w.Load("ChapterJump");
				Assert.Equal(Color.gray, w.Find(L1 + "Chapter2/Label").GetComponent<UILabel>().color);
				Assert.NotNull(w.Find(L1 + "Chapter2/Close"));
				w.Find(L1 + "Chapter1/Open");
				w.Tap(L1 + "Chapter1");
				Popup("章節移動");
				Assert.Equal(50, dm.limiterItems.CrystalNum);
				Assert.Contains(dm.itemConsumeData, q => q.type == ItemConsumeQueue.QueueType.use_crystal_jump);
				Assert.Equal("main/nm_001.txt", dm.autoSaveData.Filename);
				// The jump clears the saved history as well as moving the autosave to nm_001.
				Assert.Null(dm.historyData.Load());
				World.Reaches("GameMain");
			}
		}

		[Fact]
		public void ChapterJumpRefusesClosedChaptersAndTooFewCrystalsButTheFirstIsFree()
		{
			using (var w = new World())
			{
				// 100 crystals is below the 150 Chapter1 costs, and Chapter2 has not been seen.
				// Each refusal shows its own popup, spends nothing and queues no consume entry.
				DataManager dm = Setup(100, "_se_cp_main/nm_001");
				w.Load("ChapterJump");
				w.Tap(L1 + "Chapter1");
				Popup("藍寶石不足");
				w.Tap(L1 + "Chapter2");
				Popup("!確認!");
				Assert.Equal(100, dm.limiterItems.CrystalNum);
				Assert.Empty(dm.itemConsumeData);
				dm.gameRootData.SetTopChapter(2, 1);	// past the minimum set, and nothing downloaded
				w.Tap(L1 + "Chapter0");
				// Chapter0 costs nothing. Because the top chapter is past the minimum set, the
				// jump goes to DataDL, with SceneFrom set to GameMain as the scene to continue to.
				Popup("章節移動");
				Assert.Equal(100, dm.limiterItems.CrystalNum);
				Assert.Equal("main/nm_000.txt", dm.autoSaveData.Filename);
				Assert.Equal("GameMain", dm.nextSceneParam["SceneFrom"]);
				World.Reaches("DataDL");
			}
		}

		[Fact]
		public void ChapterJumpBackPagesThroughTheListsThenTopMenu()
		{
			using (var w = new World())
			{
				Setup(0);
				w.Load("ChapterJump");
				w.Tap("ChapterJump/MoveRoot/Header/Option");
				w.Find("ChapterJump/MoveRoot/Header/Option/OptionPopup(Clone)");
				// A second tap on Option closes the popup the first tap opened.
				w.Tap("ChapterJump/MoveRoot/Header/Option", 2f);
				Assert.Null(Player.Find("ChapterJump/MoveRoot/Header/Option/OptionPopup(Clone)"));
				w.Tap(L1 + "Next");
				// Next replaces list 1 with List2.
				Assert.Null(Player.Find(L1));
				w.Tap("ChapterJump/MoveRoot/List2/Tamaki1");
				Popup("!確認!");
				w.Tap("ChapterJump/MoveRoot/Header/Back");
				// Back from List2 returns to list 1.
				Assert.Null(Player.Find("ChapterJump/MoveRoot/List2"));
				w.Tap(L1 + "Chapter0");
				// The jump popup's RightButton does not jump, as the following Back still leads to
				// TopMenu.
				Popup("章節移動", "RightButton");
				w.Tap("ChapterJump/MoveRoot/Header/Back");
				World.Reaches("TopMenu");
			}
		}

		[Fact]
		public void IllustrationUnlocksAStillForCrystalsAndViewsIt()
		{
			using (var w = new World())
			{
				// 100 crystals with Tamaki's route seen. Still02 stays unknown, and unlocking
				// Still01 at its price of 60 leaves 40.
				DataManager dm = Setup(100, "_se_cp_tamaki/rc_001");
				w.Load("Illustration");
				w.Tap("Illustration/MoveRoot/CharaSelect/Tamaki");
				w.Find(TS + "Still02/Unknown");
				Assert.Equal("60", w.Find(TS + "Still01/Unlock/Button/Num").GetComponent<UICustomFontLabel>().text);
				w.Tap(TS + "Still01/Unlock/Button");
				Popup("!確認!");
				Player.Run(1f);
				Assert.Equal(40, dm.limiterItems.CrystalNum);
				Assert.Contains(dm.itemConsumeData, q => q.type == ItemConsumeQueue.QueueType.use_crystal_still);
				Assert.Null(Player.Find(TS + "Still01/Unlock"));
				// The view steps from the a image to the b image, and a further tap closes it.
				w.Tap(TS + "Still01/Still");
				UITexture tex = w.Find("Illustration/MoveRoot/IllustView/Texture").GetComponent<UITexture>();
				Assert.Equal("ev_t_01a", tex.mainTexture.name);
				w.Tap("Illustration/MoveRoot/IllustView");
				Assert.Equal("ev_t_01b", tex.mainTexture.name);
				w.Tap("Illustration/MoveRoot/IllustView");
				Assert.Null(Player.Find("Illustration/MoveRoot/IllustView"));
				// After restart the unlock flag and the 40 crystals are still there, so both were
				// saved.
				dm = Reload(w);
				Assert.True(dm.gameRootData.Flags.ContainsKey("_still_t_01"));
				Assert.Equal(40, dm.limiterItems.CrystalNum);
			}
		}

		[Fact]
		public void IllustrationKeepsLockedStillsAndGoesBack()
		{
			using (var w = new World())
			{
				// 59 crystals is one short of the 60 Still01 costs.
				DataManager dm = Setup(59, "_se_cp_tamaki/rc_001");
				w.Load("Illustration");
				Assert.StartsWith("ev_", w.Find("Illustration/MoveRoot/CharaSelect/Slide").GetComponent<UITexture>().mainTexture.name);
				w.Tap("Illustration/MoveRoot/CharaSelect/Tamaki");
				w.Tap(TS + "Still01/Unlock/Button");
				Popup("藍寶石不足");
				Assert.False(dm.gameRootData.Flags.ContainsKey("_still_t_01"));
				w.Find(TS + "Still01/Unlock");
				// Tapping a still that is still locked opens no view.
				w.Tap(TS + "Still01/Still");
				Assert.Null(Player.Find("Illustration/MoveRoot/IllustView"));
				w.Tap("Illustration/MoveRoot/Header/Back");
				Assert.Null(Player.Find(TS));
				w.Tap("Illustration/MoveRoot/CharaSelect/Common");
				// The common stills page shows the player's name.
				Assert.Equal("一條 唯", w.Label("Illustration/MoveRoot/CommonStill/UserName"));
				w.Tap("Illustration/MoveRoot/Header/Back");
				// The first Back returns from the common page to character select; the second
				// leaves for TopMenu.
				w.Tap("Illustration/MoveRoot/Header/Back");
				World.Reaches("TopMenu");
			}
		}

		[Fact]
		public void MailBoxListsNewestFirstOpensWithNamesAndDeletes()
		{
			using (var w = new World())
			{
				DataManager dm = Setup(0);
				dm.gameRootData.lastName = "王";
				dm.gameRootData.firstName = "小明";
				// Inserts mails 1 and 2. The list shows them newest first, so row 0 is mail 2 and
				// row 1 is mail 1, still marked new.
				dm.gameRootData.insertMailDeta(1);
				dm.gameRootData.insertMailDeta(2);
				w.Load("MailBox");
				Transform list = w.Find("MailBox/MoveRoot/List").transform;
				Assert.Equal(2, list.childCount);
				Assert.Equal("明天的約定", list.GetChild(0).Find("Title").GetComponent<UILabel>().text);
				Assert.Equal("給小明的信", list.GetChild(1).Find("Title").GetComponent<UILabel>().text);
				Assert.True(list.GetChild(1).Find("IconNew").gameObject.activeSelf);
				UICamera.Tap(list.GetChild(1).gameObject);
				Player.Run(1f);
				Assert.Equal("環", w.Label("MailBox/MoveRoot/Open/From"));
				// The body starts with the player's last name, so the names set above are put into
				// the mail text.
				Assert.StartsWith("王同學：\n", w.Label("MailBox/MoveRoot/Open/Body"));
				Assert.True(dm.gameRootData.mailData[1].read);
				w.Tap("MailBox/MoveRoot/Header/Back");
				Assert.Null(Player.Find("MailBox/MoveRoot/Open"));
				UICamera.Tap(list.GetChild(0).gameObject);
				Player.Run(1f);
				// Deletes the open mail 2. The one row left is mail 1, now marked read.
				w.Tap("MailBox/MoveRoot/Open/Delete");
				Assert.Equal(1, list.childCount);
				Assert.Equal("給小明的信", list.GetChild(0).Find("Title").GetComponent<UILabel>().text);
				Assert.True(list.GetChild(0).Find("IconRead").gameObject.activeSelf);
				w.Tap("MailBox/MoveRoot/Header/Back");
				World.Reaches("TopMenu");
				dm = Reload(w);
				// After restart, the remaining mail is id 1 and still read, and the second slot is
				// empty, so the delete was saved.
				Assert.Equal(1, dm.gameRootData.mailData[0].id);
				Assert.True(dm.gameRootData.mailData[0].read);
				Assert.Null(dm.gameRootData.mailData[1]);
			}
		}
	}
}
