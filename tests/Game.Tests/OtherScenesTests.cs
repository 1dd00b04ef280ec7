// Issue 12: the scenes the usual flow doesn't reach: DebugMode, GameMainMenu with DataLoad and the quick menu.
using System;
using System.IO;
using GameServer;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Covers the debug scene and the main menu by loading each scene in a World, tapping named
	/// objects and checking the scene reached, the DataManager records and the files under
	/// persistentDataPath and temporaryCachePath. Tests that need a server-side user go through
	/// Registered, which taps Title's touch button so registration runs before the target scene
	/// opens. Debug buttons are found under D, the shared popups under P and Dialog, and the
	/// DataLoad scene's own popup under Popup.
	/// </summary>
	public class OtherScenesTests
	{
		/// <summary>
		/// Each prefix ends in a slash so a child name can be appended directly; Dialog is the
		/// two-button popup inside P.
		/// </summary>
		const string D = "DebugMode/", P = "GamePopupUIRoot(Clone)/PopupRoot/", Dialog = P + "TwoButtonPopup(Clone)/", Popup = "DataLoad/DataLoadPopup/";

		static DataManager Data { get { return DataManager.GetDataManager(); } }

		// Registers through Title, then opens the scene.
		static World Registered(string scene)
		{
			// The World is returned undisposed; the caller disposes it in its using block.
			var w = new World();
			w.Load("Title", 4f);
			// Ten seconds give the registration that the tap starts time to finish before the
			// scene is switched.
			w.Tap("Title/TouchButton", 10f);
			w.Load(scene);
			return w;
		}

		[Theory]
		[InlineData("DebugMode", "Return", "Title")]
		[InlineData("DebugMode", "ForceDataDL", "DataDL")]
		[InlineData("GameMainMenu", "Return", "TopMenu")]
		[InlineData("GameMainMenu", "ChapterJump", "ChapterJump")]
		public void ButtonGoesToItsScene(string scene, string button, string target)
		{
			using (var w = new World())
			{
				w.Load(scene);
				// The tap advances no time; World.Reaches then waits for the target scene itself.
				w.Tap(scene + "/" + button, 0f);
				World.Reaches(target);
			}
		}

		[Fact]
		public void DebugChapterJumpSetsTheContinuePoint()
		{
			using (var w = new World())
			{
				w.Load("DebugMode");
				Assert.Equal("main/nm_000.txt", w.Find(D + "JumpChapter").GetComponent<UIInput>().value);
				// Typing into the input replaces its default; the jump stores the typed path as
				// the continue file, with chapter 1.
				UICamera.Type(w.Find(D + "JumpChapter"), "main/nm_005.txt");
				w.Tap(D + "OnChapterJump", 0f);
				Assert.Equal("main/nm_005.txt", Data.autoSaveData.Filename);
				Assert.Equal(1, Data.autoSaveData.Chapter);
				World.Reaches("GameMain");
			}
		}

		[Fact]
		public void DebugDeleteUserWipesSaveDataAndUuidThenQuits()
		{
			using (var w = Registered("DebugMode"))
			{
				// The UUID and the save path are read before the deletion, so the new UUID and the
				// missing file can be compared against them.
				string uuid = MobaFramework.GetUUID(), save = Application.persistentDataPath + "/orepri_savedata.dat";
				Assert.True(File.Exists(save));
				w.Tap(D + "DeleteUser", 0f);
				Assert.False(File.Exists(save));
				// isQuit shows that the scene asked the application to quit.
				Assert.True(Application.isQuit);
				Assert.NotEqual(uuid, MobaFramework.GetUUID());
			}
		}

		[Fact]
		public void DebugDeleteDownloadedDataEmptiesTheCache()
		{
			using (var w = new World())
			{
				w.Load("DebugMode");
				// A nested file, a resource list and non-default version values are planted, so
				// the asserts can show that the whole cache folder is emptied and all three
				// versions return to their defaults.
				Directory.CreateDirectory(Application.temporaryCachePath + "/sub/dir");
				File.WriteAllText(Application.temporaryCachePath + "/sub/dir/a.txt", "x");
				File.WriteAllText(Application.temporaryCachePath + "/resource_files", "sub/dir/a.txt\t1\n");
				ApplicationInfo.ResourceVersion = "1.2.3";
				ApplicationInfo.ResourceFiles = "list2";
				w.Tap(D + "DeleteUserData");
				Assert.Empty(Directory.GetFileSystemEntries(Application.temporaryCachePath));
				Assert.Equal("0.0.0", ApplicationInfo.ResourceVersion);
				Assert.Equal("resource_files", ApplicationInfo.ResourceFiles);
				Assert.Equal("0.0.0", ApplicationInfo.ResourceManagingSystemVersion);
			}
		}

		[Fact]
		public void DebugPocketWingSpendsOneAndTheErrorCaseQueuesWithoutOne()
		{
			using (var w = new World())
			{
				w.Load("DebugMode");
				int wings = Data.limiterItems.WingNum;
				w.Tap(D + "UsePocketWing");
				Assert.Equal(wings - 1, Data.limiterItems.WingNum);
				// A normal use lowers WingNum by one and queues exactly one pocket_wing entry.
				Assert.Equal(ItemConsumeQueue.QueueType.pocket_wing, Assert.Single(Data.itemConsumeData).type);
				// The error variant leaves WingNum unchanged but still queues, so the count
				// reaches 2.
				w.Tap(D + "UsePocketWingError");
				Assert.Equal(wings - 1, Data.limiterItems.WingNum);
				Assert.Equal(2, Data.itemConsumeData.Count);
				// Adding the negative of the count brings WingNum to 0 whatever it was.
				Data.limiterItems.AddWingNum(-Data.limiterItems.WingNum);
				w.Tap(D + "UsePocketWing");		// no wing left: nothing queued
				Assert.Equal(2, Data.itemConsumeData.Count);
			}
		}

		[Fact]
		public void DebugIndicatorTimesOutAndTapjoyClosesItAtOnce()
		{
			using (var w = new World())
			{
				w.Load("DebugMode");
				w.Tap(D + "Tapjoy");		// no Tapjoy ids: connects at once, shows nothing
				Assert.False(World.Shown(P + "Indicator"));
				// After 15 seconds the indicator is still up and no dialog is shown; 6 more
				// seconds pass its time-out, and the waiting dialog appears.
				w.Tap(D + "Indicator_show", 15f);
				Assert.True(World.Shown(P + "Indicator/IndicatorLoop(Clone)"));
				Assert.False(World.Shown(Dialog));
				Player.Run(6f);
				Assert.Contains("讓您久等十分抱歉", w.Label(Dialog + "Mess"));
			}
		}

		[Fact]
		public void DebugStatusSubmitSetsTheServerAndShowsIt()
		{
			using (var w = Registered("DebugMode"))
			{
				User me = w.Server.State.Users[0];
				// The info text holds the server's member id and UUID, each followed by a newline.
				Assert.Equal("member id:" + me.Id + "\nUUID:" + me.Uuid + "\n", w.Label(D + "InfoText"));
				UICamera.Type(w.Find(D + "Crystal"), "55");
				UICamera.Type(w.Find(D + "Wing"), "7");
				// The submit sends both fields to the server; the asserts show the Wing field maps
				// to the server's Stock count, not pocket wings. The 2 seconds cover the request
				// and the refresh of the screen.
				w.Tap(D + "OnClickStatusSubmit", 2f);
				Assert.Equal(55, me.Crystal);
				Assert.Equal(7, me.Stock);
				Assert.Equal(55, Data.limiterItems.CrystalNum);
				Assert.Equal("7", w.Label(D + "Wing/Label"));
				Assert.Equal("update server data.", w.Label(Dialog + "Mess"));
			}
		}

		[Fact]
		public void DebugClearDailyBringsTheDailyWingAgain()
		{
			using (var w = Registered("DebugMode"))
			{
				User me = w.Server.State.Users[0];
				// With the server's login bonus cleared, LoginBonus empties the user's DailyDay;
				// the day-passed dialog's left button goes to TopMenu, where the daily-wing popup
				// shows within 5 seconds.
				w.Server.LoginBonus.Clear();
				Assert.NotEqual("", me.DailyDay);
				w.Tap(D + "LoginBonus", 2f);
				Assert.Equal("", me.DailyDay);
				Assert.Contains("已過了1日", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton", 0f);
				World.Reaches("TopMenu");
				Player.Run(5f);
				Assert.Equal("今日的金羽毛補充了", w.Label(Dialog + "Mess"));
			}
		}

		[Fact]
		public void DesktopPlatformLeavesTheUserInfoEmpty()
		{
			using (var w = new World())
			{
				// On a desktop platform the scene fills in no member info, yet the Wing field
				// still shows the local stock count.
				Application.platform = RuntimePlatform.WindowsEditor;
				w.Load("DebugMode");
				Assert.Equal("", w.Label(D + "InfoText"));
				Assert.Equal(Data.limiterItems.StockWingNum.ToString(), w.Find(D + "Wing").GetComponent<UIInput>().value);
			}
		}

		[Fact]
		public void QuickMenuOpensAndCloses()
		{
			using (var w = new World())
			{
				w.Load("GameMainMenu");
				Assert.False(World.Shown("GameMainMenu/ChapterJump/Lock"));
				w.Tap("GameMainMenu/QuickMenu");
				w.Tap(P + "QuickMenuPopup(Clone)/CloseButton");
				Assert.False(World.Shown(P + "QuickMenuPopup(Clone)"));
			}
		}

		[Theory]
		[InlineData(1, "GameMain")]
		[InlineData(3, "DataDL")]	// the minimum set is needed and the chapter isn't downloaded
		public void ContinueThenOkResumesTheStory(int paragraph, string scene)
		{
			using (var w = new World())
			{
				w.Load("GameMainMenu");
				// Chapter 1 with the row's paragraph; only paragraph 3 leads through DataDL.
				Data.gameRootData.SetTopChapter(1, paragraph);
				w.Tap("GameMainMenu/Continue");
				Assert.Equal("DataLoad", Application.loadedLevelName);
				// Cancel closes the DataLoad popup and Back returns to the menu, so a second
				// Continue followed by OK must still work after a cancelled one.
				w.Tap(Popup + "CancelButton");
				Assert.False(World.Shown(Popup));
				w.Tap("DataLoad/BackButton");
				w.Tap("GameMainMenu/Continue");
				w.Tap(Popup + "OKButton", 0f);
				World.Reaches(scene);
				// SceneFrom is in nextSceneParam only on the path through DataDL.
				Assert.Equal(scene == "DataDL", Data.nextSceneParam.ContainsKey("SceneFrom"));
			}
		}

		[Theory]
		[InlineData(false, "GameMain")]
		[InlineData(true, "GameMainWait")]	// the whole set is downloaded
		public void NewGameResetsTheContinuePoint(bool downloaded, string scene)
		{
			using (var w = new World())
			{
				// Writing the resource list before the scene loads is what the true row relies on.
				if (downloaded) File.WriteAllText(Application.temporaryCachePath + "/resource_files", "");
				w.Load("GameMainMenu");
				// A continue point far from the start, so the reset to nm_000 and chapter 1 is
				// visible.
				Data.autoSaveData.setSavePosition(4, 2, "main/nm_040.txt", 9, "x", "", Data.autoSaveData.Flags);
				w.Tap("GameMainMenu/NewGame", 0f);
				Assert.Equal("main/nm_000.txt", Data.autoSaveData.Filename);
				Assert.Equal(1, Data.autoSaveData.Chapter);
				World.Reaches(scene);
			}
		}
	}
}
