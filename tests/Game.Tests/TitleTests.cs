// Issue 5: the Title scene (log in, news, account handover); issue 12: the Handover scene.
using GameServer;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Covers the Title scene's log-in, news and account handover flows and the separate Handover
	/// scene, each against the local server's in-memory user list. Registered builds a world that
	/// has already signed up through Title and returned to it; Other adds a second account holding
	/// a handover code; Reopen restarts the player on the same data folder so only saved data
	/// survives; EnterCode walks the handover-in popup. Tests change server users while holding a
	/// lock on w.Server.State and then check both the server list and the saved SystemSaveData.
	/// </summary>
	public class TitleTests
	{
		/// <summary>
		/// Lock is the popup shown while a handover code is issued and the account is locked; Check
		/// is the confirmation popup for an entered code.
		/// </summary>
		const string P = "GamePopupUIRoot(Clone)/PopupRoot/", Dialog = P + "TwoButtonPopup(Clone)/",
			IdPopup = P + "HandOverIDPopup(Clone)/", Check = P + "HandOveredCheckPopup(Clone)/", Lock = P + "HandOveringPopup(Clone)/";

		/// <summary>
		/// Looked up on each use instead of cached, so after Reopen it reflects the restarted
		/// player.
		/// </summary>
		static DataManager Data { get { return DataManager.GetDataManager(); } }

		// Registers through Title (first start) and comes back to Title.
		static World Registered()
		{
			// The first tap on TouchButton registers and moves to TopMenu; loading Title again
			// leaves the test at the title with a saved user id.
			var w = new World();
			w.Load("Title", 4f);
			w.Tap("Title/TouchButton", 10f);
			w.Load("Title", 4f);
			return w;
		}

		// Another player's account on the server, waiting with a handover code.
		static User Other(World w, string code)
		{
			lock (w.Server.State)
			{
				// NextId keeps ids unique among server users; the uuid differs from this device's,
				// so a completed handover shows up as a changed uuid.
				var u = new User { Id = w.Server.State.NextId++, Uuid = "other-device", Crystal = 42, Stock = 3, InviteCode = "OTHERINV", HandoverCode = code };
				w.Server.State.Users.Add(u);
				return u;
			}
		}

		/// <summary>
		/// Player.Start on the same folder restarts the game from its save file before the scene is
		/// loaded.
		/// </summary>
		static void Reopen(World w, string scene = "Title") { Player.Start(w.Data); w.Load(scene, 4f); }

		static void EnterCode(World w, string code)
		{
			w.Tap("Title/HandoverButton");
			// A null code leaves the input empty to reach the empty-code message.
			if (code != null) UICamera.Type(w.Find(IdPopup + "Input"), code);
			w.Tap(IdPopup + "HandOveredButton");
		}

		[Fact]
		public void FirstStartRegistersAndLaterStartSyncs()
		{
			using (var w = new World())
			{
				w.Load("Title", 4f);
				w.Tap("Title/TouchButton", 10f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
				User me = Assert.Single(w.Server.State.Users);
				// Changes the server-side crystal count so the next sync is visible locally.
				lock (w.Server.State) me.Crystal = 7;
				Reopen(w);
				Assert.Equal(me.Id, Data.systemSaveData.UserID);	// saved
				w.Tap("Title/TouchButton", 1f);
				// One second after the tap, main_status has already copied the 7 crystals while
				// the game is still in Title.
				Assert.Equal(7, Data.limiterItems.CrystalNum);		// main_status, before the scene changes
				Assert.Equal("Title", Application.loadedLevelName);
				Player.Run(8f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
				// The later start signed in with the saved id and did not register a second user.
				Assert.Single(w.Server.State.Users);
			}
		}

		[Fact]
		public void ServerDownStopsOnlyANeverRegisteredPlayer()
		{
			using (var w = new World())
			{
				// With the server down before loading, the news label stays empty and HideObject
				// is never activated.
				w.Server.Stop();
				w.Load("Title", 4f);
				Assert.Equal("", w.Label("Title/News/Scroll/NewsText"));
				Assert.Null(Player.Find("Title/HideObject"));
				w.Tap("Title/TouchButton", 10f);
				Assert.Equal("發生了通信錯誤\n請在通信安定的狀態下再次嘗試", w.Label(Dialog + "Mess"));
				// The communication error dialog is the only popup.
				Assert.Equal(1, w.Find("GamePopupUIRoot(Clone)/PopupRoot").transform.childCount);
				w.Tap(Dialog + "RightButton", 4f);
				Assert.Equal("Title", Application.loadedLevelName);
				// Nothing was registered, so the saved user id is still 0.
				Assert.Equal(0, Data.systemSaveData.UserID);
			}
			using (var w = Registered())
			{
				// A player with a saved id still reaches TopMenu with the server down, given 12
				// seconds.
				w.Server.Stop();
				Reopen(w);
				w.Tap("Title/TouchButton", 12f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
			}
		}

		[Fact]
		public void NewsFillsTheLabelAndShowsHiddenObjects()
		{
			using (var w = new World())
			{
				w.Load("Title", 4f);
				// Each news entry is a bracketed date, a title line, the text and a blank line.
				Assert.Equal("[2015/01/01]歡迎\n本地伺服器運作中\n\n", w.Label("Title/News/Scroll/NewsText"));
				Assert.Equal(0, Data.systemSaveData.system_lock_level);
				Assert.Equal(1f, w.Find("Title/HideObject").GetComponent<UIWidget>().alpha);
			}
		}

		[Fact]
		public void HandoverOutIssuesACodeLocksAndCancels()
		{
			using (var w = Registered())
			{
				w.Tap("Title/HandoverButton");
				w.Tap(IdPopup + "HandOverButton", 5f);
				string code = w.Server.State.Users[0].HandoverCode;
				// The server issues a 10-character code, and the lock popup shows it.
				Assert.Equal(10, code.Length);
				Assert.Equal(code, w.Label(Lock + "Key/Label"));
				// TouchButton is hidden while the account is locked for handover.
				Assert.Null(Player.Find("Title/TouchButton"));
				Reopen(w);	// the lock and the code were saved
				// After a restart the lock popup comes back with the saved code in its input.
				Assert.Equal(code, w.Find(Lock + "Key").GetComponent<UIInput>().value);
				Assert.Null(Player.Find("Title/TouchButton"));
				w.Tap(Lock + "LeftButton", 3f);
				Assert.Equal("中斷了繼承資料", w.Label(Dialog + "Mess"));
				// Cancelling clears the saved lock and brings TouchButton back.
				Assert.False(Data.systemSaveData.HandoverLock);
				Assert.NotNull(Player.Find("Title/TouchButton"));
			}
		}

		[Fact]
		public void CancelAfterTheAccountWasTakenWipesAndRestarts()
		{
			using (var w = Registered())
			{
				w.Tap("Title/HandoverButton");
				w.Tap(IdPopup + "HandOverButton", 5f);
				User me = w.Server.State.Users[0];
				lock (w.Server.State) me.Uuid = "the-new-device";	// taken by handover_regist elsewhere
				w.Tap(Lock + "LeftButton", 3f);
				Assert.Equal("資料已被繼承\n此後將會重新開始遊戲", w.Label(Dialog + "Mess"));
				// The game registers a new user, which becomes the second server entry, and saves
				// that id.
				Assert.Equal(2, w.Server.State.Users.Count);
				Assert.Equal(w.Server.State.Users[1].Id, Data.systemSaveData.UserID);
				Assert.False(Data.systemSaveData.HandoverLock);
				w.Tap(Dialog + "RightButton", 2f);
				Assert.Equal("Splash", Application.loadedLevelName);
			}
		}

		[Fact]
		public void HandoverInTakesTheOtherAccount()
		{
			using (var w = Registered())
			{
				int mine = Data.systemSaveData.UserID;
				User other = Other(w, "GIVEME2345");
				EnterCode(w, "GIVEME2345");
				Assert.Equal("GIVEME2345", w.Label(Check + "Key"));
				// The left button confirms the entered code; five seconds cover the handover
				// request.
				w.Tap(Check + "LeftButton", 5f);
				Assert.Equal("資料繼承完畢", w.Label(Dialog + "Mess"));
				Assert.Equal(other.Id, Data.systemSaveData.UserID);
				Assert.Equal("OTHERINV", Data.systemSaveData.InviteCode);
				// The device's former account is removed from the server.
				Assert.Null(w.Server.State.FindById(mine));
				// The taken account no longer carries the other device's uuid.
				Assert.NotEqual("other-device", other.Uuid);
				w.Tap(Dialog + "LeftButton", 2f);
				Assert.Equal("Splash", Application.loadedLevelName);
				// Restarting on Splash checks that the new id was saved and that its 42 crystals
				// sync in.
				Reopen(w, "Splash");
				Assert.Equal(other.Id, Data.systemSaveData.UserID);
				Assert.Equal(42, Data.limiterItems.CrystalNum);
			}
		}

		[Fact]
		public void HandoverInRefusesEmptyUnknownAndDeclinedCodes()
		{
			using (var w = Registered())
			{
				int mine = Data.systemSaveData.UserID;
				// An empty code is refused before the confirmation popup is shown.
				EnterCode(w, null);
				Assert.Equal("引請輸入繼承代碼", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton");
				EnterCode(w, "NOSUCHCODE");
				// An unknown code reaches the server only after it is confirmed, and the server
				// rejects it.
				w.Tap(Check + "LeftButton", 5f);
				Assert.Equal("繼承代碼錯誤\n請再次確認", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "LeftButton");
				EnterCode(w, "NOSUCHCODE");
				// The right button declines the confirmation, so no request is sent.
				w.Tap(Check + "RightButton");
				Assert.Equal("中斷了繼承資料", w.Label(Dialog + "Mess"));
				Assert.Equal(mine, Data.systemSaveData.UserID);
				// None of the refused codes changed the saved id or the server's single user.
				Assert.Single(w.Server.State.Users);
			}
		}

		[Fact]
		public void HandoverSceneMovesTheAccount()
		{
			using (var w = new World())
			{
				User other = Other(w, "SCENECODE2");
				// The Handover scene is used without any registered user on this device.
				w.Load("Handover");
				UICamera.Type(w.Find("Handover/Input"), "SCENECODE2");
				w.Tap("Handover/HandoverButton", 3f);
				Assert.Equal("資料繼承完畢", w.Label(Dialog + "Mess"));
				Assert.Equal(other.Id, Data.systemSaveData.UserID);
				w.Tap(Dialog + "LeftButton", 2f);
				Assert.Equal("Title", Application.loadedLevelName);
			}
		}

		[Fact]
		public void HandoverSceneShowsTheCodeErrorAndCancels()
		{
			using (var w = new World())
			{
				w.Load("Handover");
				UICamera.Type(w.Find("Handover/Input"), "NOSUCHCODE");
				w.Tap("Handover/HandoverButton", 3f);
				Assert.Equal("繼承代碼錯誤\n請再次確認", w.Label(Dialog + "Mess"));
				// A rejected code leaves the saved user id at 0.
				Assert.Equal(0, Data.systemSaveData.UserID);
				w.Tap(Dialog + "LeftButton");
				w.Tap("Handover/CancelButton", 2f);
				Assert.Equal("Title", Application.loadedLevelName);
			}
		}
	}
}
