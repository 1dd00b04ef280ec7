// Issue 4: the game-server client (MFRequest, the APICall* components) against the server stand-in, and network errors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Drives the game's server client end to end inside a World. Each test loads a scene, then
	/// either adds an APICall component and runs its Call coroutine, or attaches an MFRequest and
	/// runs StartRequest. It advances the player clock so the coroutines finish before the asserts
	/// read their results. Between calls the World's server state (users, maintenance text, lowest
	/// app version, clock, login bonus) is changed to steer the answers. The shared DataManager is
	/// read to see what the client stored, and error paths are judged by the MFRequest's codes,
	/// flags and retry count and by the text of the popup under Popup.
	/// </summary>
	public class NetworkTests
	{
		/// <summary>
		/// Path of the two-button popup clone under the popup root; the tests read its Mess label
		/// and tap its LeftButton or RightButton.
		/// </summary>
		const string Popup = "GamePopupUIRoot(Clone)/PopupRoot/TwoButtonPopup(Clone)";
		/// <summary>
		/// Expected dialog text whenever a call ends as NetworkError; it is compared exactly, so it
		/// must match the game's text character for character.
		/// </summary>
		const string NetworkErrorText = "發生了通信錯誤\n請在通信安定的狀態下再次嘗試";

		// As the scenes do: AddComponent<APICall…>() on an object, then StartCoroutine(api.Call()).
		static T Call<T>(float seconds = 1f) where T : APICall
		{
			T api = new GameObject("Caller").AddComponent<T>();
			api.StartCoroutine(api.Call());
			// seconds must cover the whole coroutine: the retry paths below pass 4 or 5 seconds,
			// because the default 1 second would return the component before its retries and
			// dialog have run.
			Player.Run(seconds);
			return api;
		}

		// As TitleManager does: MFRequest.AttachRequest(go), then StartCoroutine(req.StartRequest(api, params)).
		internal static MFRequest Request(string api, string param)
		{
			MFRequest req = MFRequest.AttachRequest(new GameObject("Caller"));
			req.StartCoroutine(req.StartRequest(api, param));
			// One second of play is taken as enough for a local request; the request is returned
			// in whatever state it reached, so the callers check state themselves.
			Player.Run(1f);
			return req;
		}

		/// <summary>
		/// Looked up on every access, so it always gives whatever GetDataManager returns in the
		/// World that is running now.
		/// </summary>
		static DataManager Data { get { return DataManager.GetDataManager(); } }

		[Fact]
		public void ARequestReachesTheServerAndItsAnswerLandsInRequestData()
		{
			using (var w = new World())
			{
				w.Load("Title");
				Assert.Contains("本地伺服器運作中", w.Label("Title/News/Scroll/NewsText"));
				// Registration must come first: it fills the UserID and InviteCode in
				// systemSaveData that the server lookup and later requests rely on.
				Assert.True(Call<APICallUserRegist>().isRegisted);
				GameServer.User u = w.Server.State.FindById(Data.systemSaveData.UserID);
				Assert.Equal(u.InviteCode, Data.systemSaveData.InviteCode);

				MFRequest req = Request("user_inquirycode", "");
				// The four fields are compared as one array so a failure shows them all at once;
				// 2000 is the response code of a successful answer, and Recived marks the request
				// as answered.
				Assert.Equal(new object[] { "user_inquirycode", "2000", MFRequestErrorType.None, MFRequest.State.Recived },
					new object[] { req.requestData.requestCode, req.requestData.responseCode.ToString(), req.requestData.errorType, req.state });
				// The inquiry code is Q followed by the user id padded to eight digits, so id 7
				// gives Q00000007.
				Assert.Equal("Q" + u.Id.ToString("D8"), ((Dictionary<string, object>)req.requestData.data)["inquirycode"]);

				req = Request("handover_regist", "&handover_code=NOSUCHCODE");
				// A server-side rejection: code 4141 with its message, while errorType stays None
				// because transport and JSON were fine; only the state becomes Error.
				Assert.Equal(new object[] { "4141", "handover code not found", MFRequestErrorType.None, MFRequest.State.Error },
					new object[] { req.requestData.responseCode.ToString(), req.requestData.errorMessage, req.requestData.errorType, req.state });
				Assert.Equal("4122", Request("main_invite", "&invite_code=NOSUCH").requestData.errorMessage);

				// Registers a present code first, so the history call after it has exactly one
				// entry to list.
				Request("present_registcode", "&presentcode={\"campaign\":1,\"code\":\"WING3\"}");
				APICallPresentHistory h = Call<APICallPresentHistory>();
				Assert.Equal(APICallPresentHistory.ResponseType.NoError, h.responseType);
				Assert.Equal(1, h.GetCount);
				// The message starts with a bracketed yyyy/MM/dd HH:mm time, then one line for the
				// code and one for the item, each ending in a newline.
				Assert.Matches(@"^\[\d{4}/\d\d/\d\d \d\d:\d\d\]\n禮物代碼 WING3\n  口袋中的金羽毛3根\n", h.GetMessage);
			}
		}

		[Fact]
		public void MainStatusSendsTheQueueAndSaveDataAndTakesTheServersCounts()
		{
			using (var w = new World())
			{
				w.Load("Title");
				Call<APICallUserRegist>();
				GameServer.User u = w.Server.State.FindById(Data.systemSaveData.UserID);
				Request("debug_status", "&crystal=200&wing=3");
				Call<APICallMainStatus>();
				// Pocket wings stay at their starting 4, while stock and crystals take the
				// server's 3 and 200.
				Assert.Equal(new[] { 4, 3, 200 }, new[] { Data.limiterItems.WingNum, Data.limiterItems.StockWingNum, Data.limiterItems.CrystalNum });

				// Each successful use lowers a local count and queues one entry, which gives the
				// three queued entries counted below.
				Assert.True(Data.UsePocketWing() && Data.UseCrystalStill() && Data.UseCrystalMission(15));
				Data.autoSaveData.setSavePosition(2, 1, "main/nm_003.txt", 4, "", "", new Dictionary<string, string>());
				Assert.Equal(3, Data.itemConsumeData.Count);
				// This call uploads the queue and the save position, then the client empties the
				// queue and takes the server's counts. With 200 crystals, the mission's 15 and a
				// still imply the still costs 60, since 200 - 15 - 60 = 125.
				APICallMainStatus st = Call<APICallMainStatus>();
				Assert.Equal(MFRequestErrorType.Non, st.RequestErrorType);
				Assert.Empty(Data.itemConsumeData);
				Assert.Equal(new[] { 3, 3, 125 }, new[] { u.Pocket, u.Stock, u.Crystal });
				Assert.Equal(new[] { 3, 3, 125 }, new[] { Data.limiterItems.WingNum, Data.limiterItems.StockWingNum, Data.limiterItems.CrystalNum });
				Assert.Contains("main/nm_003.txt", u.SaveData);

				w.Server.LoginBonus.Clear();
				// With the login bonus cleared and the server clock a day ahead, the next status
				// call grants the daily wing, raising WingNum to 5.
				w.Server.Clock = () => DateTime.Now.AddDays(1);
				Call<APICallMainStatus>();
				Assert.Equal(5, Data.limiterItems.WingNum);
				Assert.True(NetworkPopup.ShowGainDailyWing());
				Assert.Equal("今日的金羽毛補充了", w.Label(Popup + "/Mess"));
			}
		}

		[Fact]
		public void ABadAnswerOrAStoppedServerEndsInTheNetworkErrorDialog()
		{
			using (var w = new World())
			{
				w.Load("Title");
				// BaseURL points at a folder whose index.php holds an HTML error page, so an
				// answer arrives but cannot be parsed as JSON.
				string dir = Path.Combine(w.Data, "bad");
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, "index.php"), "<html>502 Bad Gateway</html>");
				MFRequest.BaseURL = "file://" + dir;
				APICallForceMainStatus api = Call<APICallForceMainStatus>(4f);
				// Both flags are set together, combined with a bitwise OR.
				Assert.Equal(MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON, api.GetComponent<MFRequest>().requestData.errorType);
				Assert.Equal(5, api.GetComponent<MFRequest>().retryCount);	// sent again, as after a time-out
				Assert.False(api.GetComponent<MFRequest>().requestData.responseCode == new MFResponseCode("2000"));	// no code came
				Assert.Equal(APICallForceMainStatus.ResponseType.NetworkError, api.responseType);
				Assert.Equal(NetworkErrorText, w.Label(Popup + "/Mess"));
				// Destroy only takes effect after the frame, so one frame is run before checking;
				// otherwise the second half would read the old popup's label.
				foreach (Transform t in w.Find("GamePopupUIRoot(Clone)/PopupRoot").transform) UnityEngine.Object.Destroy(t.gameObject);
				Player.Frame();
				Assert.Null(Player.Find(Popup));

				MFRequest.BaseURL = w.Server.Url;
				// With the server stopped, requests cannot connect; 5 seconds let the retries end
				// and the dialog appear.
				w.Server.Stop();
				api = Call<APICallForceMainStatus>(5f);
				Assert.Equal(APICallForceMainStatus.ResponseType.NetworkError, api.responseType);
				Assert.Equal(NetworkErrorText, w.Label(Popup + "/Mess"));
				// The left button of the network error dialog sends the game back to Splash; 2
				// seconds cover the scene load.
				w.Tap(Popup + "/LeftButton", 2f);
				Assert.Equal("Splash", Application.loadedLevelName);
			}
		}

		[Theory]
		[InlineData("伺服器維護中\n14:00 結束", "", "伺服器維護中\n14:00 結束")]
		[InlineData("", "1.0.1", "有新的版本\n請升級應用版本")]
		[InlineData("", "1.0.0", null)]	// the app's own version is accepted
		public void MaintenanceOrANewerAppVersionInTheServersStateGivesItsDialog(string maintenance, string lowest, string text)
		{
			using (var w = new World())
			{
				w.Load("Title");
				w.Server.State.Maintenance = maintenance;
				w.Server.State.AppVersion = lowest;
				APICallForceMainStatus api = Call<APICallForceMainStatus>();
				// No dialog is expected here, and since this test never registered, the call ends
				// as NoRegist.
				if (text == null) Assert.Equal(APICallForceMainStatus.ResponseType.NoRegist, api.responseType);
				else
				{
					Assert.Equal(APICallForceMainStatus.ResponseType.SystemNetworkError, api.responseType);
					Assert.Equal(text, w.Label(Popup + "/Mess"));
				}
			}
		}

		[Fact]
		public void AfterTheFourOClockDayChangeTheForcedAccessPopupGoesToTitle()
		{
			using (var w = new World())
			{
				w.Load("Splash");
				// A fresh Splash with no recorded successful request shows no forced-access popup.
				Assert.False(NetworkPopup.ShowForceServerAccess());
				// SuccessRequestDate is yyyyMMdd followed by a two-digit hour; yesterday at hour
				// 03 lies before the last 4 o'clock day change, so the popup must show.
				string yesterday3 = DateTime.Now.AddDays(-1).ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "03";
				Data.systemSaveData.setDictionaryObjects(new Dictionary<string, object> { { "SuccessRequestDate", yesterday3 } });
				Assert.True(NetworkPopup.ShowForceServerAccess());
				Assert.Equal("已過了1日\n為了確認金羽毛的補充，將返回標題畫面", w.Label(Popup + "/Mess"));
				// The right button leads to Title within 3 seconds, and arriving there clears the
				// force-go-title flag.
				w.Tap(Popup + "/RightButton", 3f);
				Assert.Equal("Title", Application.loadedLevelName);
				Assert.False(Data.systemSaveData.isForceGoTitle());
			}
		}
	}
}
