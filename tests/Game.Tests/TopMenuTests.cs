// Issue 6: the TopMenu scene and its popups (menu, status, login bonus, invite, presents, options, restore).
using System;
using System.IO;
using GameServer;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests the TopMenu scene. Enter registers through Title and asserts the menu is idle, with
	/// the invite button shown and the backdrop transparent. Each test then taps menu buttons and
	/// popups under P and checks scene changes, save data, server-side user fields and printed
	/// output. Me is the first server user, the one Enter registered, because tests only append
	/// users after it. Reopen starts the player anew on the same data folder and returns its
	/// DataManager, so assertions on it see only what was saved. Tests that change server-side user
	/// fields reload TopMenu so the next status sync picks them up.
	/// </summary>
	public class TopMenuTests
	{
		/// <summary>
		/// Badge is the "New" mark on the present badge, shown when there is unread present
		/// history.
		/// </summary>
		const string P = "GamePopupUIRoot(Clone)/PopupRoot/", Dialog = P + "TwoButtonPopup(Clone)/", Menu = "TopMenu/Top/Menu/",
			Badge = "TopMenu/Top/PresentBadge/New";

		// Registers through Title and lands in TopMenu.
		static World Enter()
		{
			var w = new World();
			w.Load("Title", 4f);
			w.Tap("Title/TouchButton", 10f);
			Assert.Equal("TopMenu", Application.loadedLevelName);
			Assert.True(World.Shown(Menu + "Invite"));
			Assert.Equal(0f, w.Find("TopMenu/Top/TopBack").GetComponent<UITexture>().alpha);	// faded in only while a menu is open
			return w;
		}

		/// <summary>
		/// Index 0 is the user Enter registered; tests add other users only after it.
		/// </summary>
		static User Me(World w) { return w.Server.State.Users[0]; }
		static DataManager Data { get { return DataManager.GetDataManager(); } }

		// A fresh world on the same data folder: what the save file kept.
		static DataManager Reopen(World w) { Player.Start(w.Data); return DataManager.GetDataManager(); }

		[Theory]
		[InlineData("ChapterRoot/Button", "ChapterJump")]
		[InlineData("IllustrationRoot/Button", "Illustration")]
		[InlineData("ShopRoot/Button", "Shop")]
		[InlineData("MailRoot/Button", "MailBox")]
		[InlineData("GameStart", "GameMain")]
		[InlineData("Return", "Title")]
		[InlineData("GameStart", "DataDL", 3)]	// the minimum set is needed and missing
		public void MenuButtonChangesScene(string button, string scene, int paragraph = 1)
		{
			using (var w = Enter())
			{
				// Puts chapter 1 at the given paragraph before tapping; GameStart chooses between
				// GameMain and DataDL from it.
				Data.gameRootData.SetTopChapter(1, paragraph);
				// Zero seconds, then frames one at a time for at most 300 frames until the scene
				// leaves TopMenu.
				w.Tap(Menu + button, 0f);
				for (int i = 0; i < 300 && Application.loadedLevelName == "TopMenu"; i++) Player.Frame();
				Assert.Equal(scene, Application.loadedLevelName);
			}
		}

		[Fact]
		public void ComingBackPlaysTheCloseAnimation()
		{
			using (var w = Enter())
			{
				// Arriving from ChapterJump makes TopMenu start with the chapter root raised at y
				// 420 and animate it back to 300, removing SceneFrom once read.
				Data.nextSceneParam["SceneFrom"] = "ChapterJump";
				w.Load("TopMenu", 0.2f);
				Assert.Equal(new Vector3(0, 420, 0), w.Find("TopMenu/Top").transform.Find("Menu/ChapterRoot").localPosition);
				Player.Run(4f);
				Assert.False(Data.nextSceneParam.ContainsKey("SceneFrom"));
				Assert.Equal(new Vector3(0, 300, 0), w.Find(Menu + "ChapterRoot").transform.localPosition);
				w.Tap(Menu + "ChapterRoot/Button", 0.2f);	// the animation has ended: buttons work again
				// The tap starts the open animation, so 0.2 seconds later y lies strictly between
				// the rest position 300 and the raised position 420.
				Assert.InRange(w.Find(Menu + "ChapterRoot").transform.localPosition.y, 301f, 419f);
			}
		}

		[Fact]
		public void DailyLoginBonusSpinsTheReelAndConsumesTheFlag()
		{
			using (var w = Enter())
			{
				// An empty DailyDay makes the next TopMenu load grant the daily bonus.
				Me(w).DailyDay = "";
				w.Load("TopMenu", 5f);
				// The saved LoginBounus is the prize's index in the server's bonus table.
				int bonus = Data.systemSaveData.LoginBounus;
				PresentCode prize = w.Server.LoginBonus[bonus];
				// A prize with item 101 is already in CrystalNum before the reel is played; any
				// other prize leaves crystals at 0.
				Assert.Equal(prize.ItemId == "101" ? prize.Quantity : 0, Data.limiterItems.CrystalNum);
				w.Tap(P + "LoginBonus(Clone)/Start", 4f);
				Assert.True(World.Shown(P + "LoginBonus(Clone)/Hit"));
				w.Tap(P + "LoginBonus(Clone)/OKButton");
				// Item 101 takes the crystal wording with "個"; any other item takes the
				// golden-feather wording with "根".
				string item = prize.ItemId == "101" ? "藍寶石 : " + prize.Quantity + "個" : "口袋中的金羽毛 : " + prize.Quantity + "根";
				Assert.Contains(item, w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton");
				Assert.True(World.Shown(Menu + "Invite"));
				DataManager saved = Reopen(w);
				Assert.False(saved.systemSaveData.ShowGainWingPopup);
				// After a restart the wing popup flag is cleared and the bonus index is -1, so the
				// bonus is not shown again.
				Assert.Equal(-1, saved.systemSaveData.LoginBounus);
			}
		}

		[Fact]
		public void DailyWingWithoutBonusShowsThePlainDialog()
		{
			using (var w = Enter())
			{
				// With an empty bonus table, only the daily wing dialog appears, and WingNum
				// equals Server.DailyPocket.
				w.Server.LoginBonus.Clear();
				Me(w).DailyDay = "";
				w.Load("TopMenu", 5f);
				Assert.False(World.Shown(P + "LoginBonus(Clone)"));
				Assert.Equal("今日的金羽毛補充了", w.Label(Dialog + "Mess"));
				Assert.Equal(Server.DailyPocket, Data.limiterItems.WingNum);
				Assert.False(Data.systemSaveData.ShowGainWingPopup);
			}
		}

		[Fact]
		public void InviteWithAFriendsCode()
		{
			using (var w = Enter())
			{
				var friend = new User { Id = 99, Uuid = "friend", InviteCode = "FRIEND22" };
				w.Server.State.Users.Add(friend);
				w.Tap(Menu + "Invite");
				w.Tap(P + "InvitationExplainPopup(Clone)/OKButton");
				string pop = P + "InvitationPopup(Clone)/";
				Assert.Equal(Me(w).InviteCode, w.Find(pop + "YourCode").GetComponent<UIInput>().value);
				Assert.Equal("0人", w.Label(pop + "InviteNum"));
				Assert.False(World.Shown(Badge));
				// Typed in lower case yet accepted for FRIEND22, so the code comparison ignores
				// case.
				UICamera.Type(w.Find(pop + "Invited/Input"), "friend22");
				w.Tap(pop + "Invited/InviteButton", 3f);
				Assert.Equal("招待代碼受理完畢", w.Label(Dialog + "Title"));
				Assert.True(Data.systemSaveData.InviteeFlag);
				// The friend's invite count rises and a present history entry turns on the badge.
				Assert.Equal(1, friend.InvitedCount);
				Assert.True(World.Shown(Badge));
			}
		}

		[Theory]
		[InlineData("", "請輸入招待代碼")]
		[InlineData("NOSUCHXX", "招待代碼錯誤\n請再次確認")]
		[InlineData("OWN", "此招待代碼無法使用")]
		[InlineData("USED", "已經招待過了")]
		public void InviteAnswersEachCode(string code, string message)
		{
			using (var w = Enter())
			{
				// USED marks this user as already invited and adds a friend whose valid code must
				// then be refused.
				if (code == "USED") { Me(w).Invitee = true; code = "FRIEND22"; w.Server.State.Users.Add(new User { Id = 99, Uuid = "f", InviteCode = code }); }
				if (code == "OWN") code = Me(w).InviteCode;
				w.Tap(Menu + "Invite");
				w.Tap(P + "InvitationExplainPopup(Clone)/OKButton");
				// The empty case types nothing and taps the button on a blank input.
				if (code != "") UICamera.Type(w.Find(P + "InvitationPopup(Clone)/Invited/Input"), code);
				w.Tap(P + "InvitationPopup(Clone)/Invited/InviteButton", 3f);
				Assert.Equal(message, w.Label(Dialog + "Mess"));
				// InviteeFlag ends true only in the USED case, where the server already marks this
				// user as invited.
				Assert.Equal(code == "FRIEND22", Data.systemSaveData.InviteeFlag);
			}
		}

		[Theory]
		[InlineData("wing3", "禮物代碼受理完畢", 3, 0)]
		[InlineData("NOPE", "禮物代碼錯誤了\n請再次確認", 0, 0)]
		[InlineData("OLDCODE", "活動期限已過", 0, 0)]
		public void PresentCodeGivesItsDialog(string code, string text, int wings, int crystals)
		{
			using (var w = Enter())
			{
				w.Tap(Menu + "Present");
				// Typing into the input submits the code; no button is tapped, and three seconds
				// cover the request.
				UICamera.Type(w.Find(P + "PresentCodePopup(Clone)/Input"), code);
				Player.Run(3f);
				// Depending on the outcome, the expected text sits in either the title or the
				// message, so both are searched together.
				Assert.Contains(text, w.Label(Dialog + "Title") + w.Label(Dialog + "Mess"));
				Assert.Equal(wings, Data.limiterItems.StockWingNum);
				Assert.Equal(crystals, Data.limiterItems.CrystalNum);
				// The popup closes only when something was granted.
				Assert.Equal(wings > 0 || crystals > 0, !World.Shown(P + "PresentCodePopup(Clone)"));
			}
		}

		[Fact]
		public void PresentCodeTwiceOrEmpty()
		{
			using (var w = Enter())
			{
				w.Tap(Menu + "Present");
				// An empty code sends nothing: no dialog, and the popup stays open.
				UICamera.Type(w.Find(P + "PresentCodePopup(Clone)/Input"), "");
				Player.Run(2f);
				Assert.False(World.Shown(Dialog));
				Assert.True(World.Shown(P + "PresentCodePopup(Clone)"));
				// Recording WING3 as already used on the server makes the same code be refused.
				Me(w).PresentCodes.Add("WING3");
				UICamera.Type(w.Find(P + "PresentCodePopup(Clone)/Input"), "WING3");
				Player.Run(3f);
				Assert.Equal("此禮物已經領取過了", w.Label(Dialog + "Mess"));
				Assert.Equal(0, Data.limiterItems.StockWingNum);
			}
		}

		[Fact]
		public void PresentHistoryListsEntriesAndClearsTheBadge()
		{
			using (var w = Enter())
			{
				w.Tap(Menu + "PresentHistory", 2f);
				// With no history, the log shows "No Data" followed by a newline.
				Assert.Equal("No Data\n", w.Label(P + "logPopup(Clone)/Scroll/DragView/Label"));
				w.Tap(P + "logPopup(Clone)/CloseButton");
				// Date is year, month, day, hour and minute with no separators; "201501021530" is
				// shown as "[2015/01/02 15:30]".
				Me(w).History.Add(new Present { Date = "201501021530", Message = "招待", ItemId = "101", Quantity = 5 });
				w.Load("TopMenu", 5f);
				Assert.True(World.Shown(Badge));
				w.Tap(Menu + "PresentHistory", 2f);
				Assert.Equal("[2015/01/02 15:30]\n招待\n  藍寶石5個\n\n", w.Label(P + "logPopup(Clone)/Scroll/DragView/Label"));
				// Opening the history hides the whole badge, and it stays hidden after a reload.
				Assert.False(World.Shown("TopMenu/Top/PresentBadge"));
				w.Load("TopMenu", 5f);
				Assert.False(World.Shown(Badge));
			}
		}

		const string Opt = Menu + "Option/OptionPopup(Clone)/";

		[Fact]
		public void OptionsSoundWingAndNamesAreSaved()
		{
			using (var w = Enter())
			{
				w.Tap(Menu + "Option");
				w.Tap(Opt + "Sound");
				w.Tap(P + "SoundSelectPopup(Clone)/OffButton");
				// Choosing Off sets the listener volume to 0 right away.
				Assert.Equal(0f, AudioListener.volume);
				Assert.True(World.Shown(P + "SoundSelectPopup(Clone)/StateOFF"));
				w.Tap(P + "SoundSelectPopup(Clone)/CloseButton");
				w.Tap(Opt + "Wing");
				w.Tap(P + "ChangeWingSettingPopup(Clone)/ManualButton");
				Assert.True(World.Shown(P + "ChangeWingSettingPopup(Clone)/NoticeManual"));
				Assert.DoesNotContain("[Exception]", World.Printed(() => w.Tap(P + "ChangeWingSettingPopup(Clone)/CloseButton")));	// UIWindow.Close() is the overload picked
				w.Tap(Opt + "Name");
				// An empty last name is typed; after the restart the last name is "一條".
				UICamera.Type(w.Find(P + "NameConfigPopup(Clone)/LastName"), "");
				UICamera.Type(w.Find(P + "NameConfigPopup(Clone)/FirstName"), "ABCDEFGH");
				// A tenth of a second lets the inputs take the typed values before OK is tapped.
				Player.Run(0.1f);
				w.Tap(P + "NameConfigPopup(Clone)/OKButton");
				DataManager saved = Reopen(w);
				Assert.False(saved.systemSaveData.Sound);
				Assert.False(saved.systemSaveData.AutoUseWing);
				Assert.Equal("一條", saved.gameRootData.lastName);
				// The first name is cut to five characters: "ABCDEFGH" becomes "ABCDE".
				Assert.Equal("ABCDE", saved.gameRootData.firstName);
			}
		}

		[Fact]
		public void OptionsLinksInquiryRestoreAndTitle()
		{
			using (var w = Enter())
			{
				w.Tap(Menu + "Option");
				// Captures what the four link taps print; each opened URL is printed as "OpenURL"
				// and the address.
				string urls = World.Printed(() => { foreach (string b in new[] { "Guide", "Homepage", "Youtube", "Mail" }) w.Tap(Opt + b, 2f); });
				// The help link ends in "Q" and the user id padded to eight digits, e.g. id 1
				// gives "Q00000001".
				foreach (string u in new[] { DataManager.URL_UserGuideTop, DataManager.URL_HomePageTop, DataManager.URL_Youtube, DataManager.URL_HelpSite + "Q" + Me(w).Id.ToString("D8") })
					Assert.Contains("OpenURL " + u + "\n", urls);
				w.Tap(Opt + "Restore", 2f);
				// With nothing pending, the restore dialog says there is no undelivered item, and
				// closing it also closes the restore popup.
				Assert.Equal("並無未交付的Item", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton");
				Assert.False(World.Shown(Opt + "RestorePopup(Clone)"));
				w.Tap(Opt + "Title", 2f);
				Assert.Equal("Title", Application.loadedLevelName);
			}
		}
	}
}
