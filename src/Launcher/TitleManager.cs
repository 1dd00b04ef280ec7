/*
 * Drives the title screen. Start fades in, shows a pending handover lock, then fetches news and
 * the system lock level. Handover runs two ways: HandOverStart gets a code for this device and
 * locks it, and HandOveredStart sends a code to pull in other data. HandoverCancel asks the server
 * whether to unlock this device or finish a pending handover. Popups receive this gameObject
 * through SetToMessageObject. The isHandovering flag and the save data's HandoverLock are shared
 * state that Update and TopMenu read to block the start button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Obnedor
{
	public class TitleManager : SceneBase
	{
		#region フィールド変数
		[SerializeField] UILabel Version = null;     //バージョン表示
		[SerializeField] GameObject TouchButton = null;
		[SerializeField] UILabel NewsText = null;
		[SerializeField] GameObject HandoverObject = null;
		[SerializeField] GameObject TipsObject = null;
		[SerializeField] UIScrollView scrollView = null;
		[SerializeField] GameObject HideObject = null;
		DataManager dataManager;
		TwoButtonPopup TW = null;
		/// <summary>
		/// Set by Login and cleared on some LoginInternal outcomes. Update compares it with
		/// lastConnecting, so the indicator is shown or stopped only when the value changes.
		/// </summary>
		bool connencting = false;
		bool lastConnecting = false;
		bool isHandovering = false;
		bool isGotNews = false;
		/// <summary>
		/// True from Start until AnimationEnd is called; while true, Update keeps TouchButton
		/// hidden.
		/// </summary>
		bool isAnimation = false;	
		#endregion

		/// <summary>
		/// 初期化処理。
		/// </summary>
		protected override void OnAwake(){
		}		
		
		/// <summary>
		/// The order of steps matters: the fade-in finishes before CheckHandovering can open its
		/// popup, and GetNews runs last.
		/// </summary>
		IEnumerator Start()
		{
			string Ver = ApplicationInfo.AppVersion;
			Version.text = "Ver. " + Ver;
			dataManager = DataManager.GetDataManager();
			isHandovering = false;
			isAnimation = true;
			// Both start hidden. Update shows TouchButton once its conditions clear, and GetNews
			// shows HideObject only when the lock level is 0.
			TouchButton.SetActive (false);
			HideObject.SetActive (false);

			// On the taller aspect ratio, the handover object moves up 89 units and the tips
			// object moves down 89 units from their current positions.
			if(Aspect.isOverIPHONE5byRate())
			{
				Vector3 v = HandoverObject.transform.localPosition;
				HandoverObject.transform.localPosition = new Vector3(v.x , v.y + 89f, v.z);
				v = TipsObject.transform.localPosition;
				TipsObject.transform.localPosition = new Vector3(v.x , v.y - 89f, v.z);
			}

			yield return StartCoroutine(FadeIn());

			CheckHandovering();
			yield return StartCoroutine(GetNews());
		}

		/// <summary>
		/// With a handover lock saved, opens the popup that shows the stored code. The error popups
		/// in the cancel and completion flows also use this as their OK callback, so a failed
		/// request reopens the popup.
		/// </summary>
		void CheckHandovering(){

			if(dataManager.systemSaveData.HandoverLock){
				TouchButton.SetActive(false);
				HandOveringPopup p = ObnedorTools.CreateFromResourcePrefabInParent<HandOveringPopup>("Prefabs/Popup/HandOveringPopup" , commonManager.popupRoot);
				p.SetTexts(dataManager.systemSaveData.HandoverCode);
				p.SetToMessageObject(gameObject);
			}
		}

		public void HandoverCancel(){
			StartCoroutine(HandoverCancelBody());
		}

		/// <summary>
		/// Registered or resource-version-error responses clear the lock and report the cancel.
		/// NoRegist runs HandoverComp. Any other response shows a network error whose OK reopens
		/// the lock popup.
		/// </summary>
		IEnumerator HandoverCancelBody(){
			Indicator.Show (30.0f);
			APICallFirstMainStatus api = gameObject.AddComponent<APICallFirstMainStatus> ();
			yield return StartCoroutine ( api.Call() );
			Indicator.Stop ();

			if( api.responseType == APICallFirstMainStatus.ResponseType.Registed
			   || api.responseType == APICallFirstMainStatus.ResponseType.ResourceVersionError){
				
				dataManager.systemSaveData.HandoverLockOFF();
				TW = TwoButtonPopup.Create();
				TW.SetTexts("通知","中斷了繼承資料");
				TW.SetButtonLeft("OK" , delegate {
				});
				
			}else if(api.responseType == APICallFirstMainStatus.ResponseType.NoRegist){
				
				yield return StartCoroutine(HandoverComp());
				
			}else{
				TW = TwoButtonPopup.Create();
				TW.SetTexts("錯誤","發生了通信錯誤\n請在通信安定的狀態下再次嘗試");
				TW.SetButtonRight("OK" , CheckHandovering);
			}
			
		}

		/// <summary>
		/// Local parameters are deleted and reinitialised before the registration request, so they
		/// are already cleared even when registration fails. On success, the lock is cleared and OK
		/// restarts from Splash. On failure, OK reopens the lock popup.
		/// </summary>
		public IEnumerator HandoverComp(){

			///リセット処理
			dataManager.DeleteParameters ();
			dataManager.initParameters ();

			Indicator.Show (30.0f);			
			APICallUserRegist api = gameObject.AddComponent<APICallUserRegist> ();
			yield return StartCoroutine ( api.Call() );
			Indicator.Stop ();

			if(api.isRegisted){
				dataManager.systemSaveData.HandoverLockOFF();
				TW = TwoButtonPopup.Create();
				TW.SetTexts("注意","資料已被繼承\n此後將會重新開始遊戲");
				TW.SetButtonRight("OK" , delegate{
					SceneChange("Splash",FadeType.Now_Now);
				});
			}else{
				TW = TwoButtonPopup.Create();
				TW.SetTexts("錯誤","發生了通信錯誤\n請在通信安定的狀態下再次嘗試");
				TW.SetButtonRight("OK" , CheckHandovering);
			}

		}

		/// <summary>
		/// Does nothing while canDoAfterTouch refuses input; otherwise opens the code-issuing popup
		/// bound to this object.
		/// </summary>
		public void HandOver(){

			if(!dataManager.canDoAfterTouch()){
				return;
			}

			HandOverIDPopup p = ObnedorTools.CreateFromResourcePrefabInParent<HandOverIDPopup>("Prefabs/Popup/HandOverIDPopup" , commonManager.popupRoot);
			p.SetToMessageObject(gameObject);
		}

		/// <summary>
		/// Forces a status sync and a restore before requesting a code. isHandovering hides the
		/// start button for the whole sequence and is cleared on both the early exit and the normal
		/// end.
		/// </summary>
		public IEnumerator HandOverStart(){

			isHandovering = true;

			Indicator.Show (30.0f);
			APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus> ();
			yield return StartCoroutine ( api.Call() );
			Indicator.Stop ();

			///Serverへの接続が元々出来ていない時にファイル作成していない時はフォースファイルが作成されるか通信失敗して終了する
			if(api.responseType != APICallForceMainStatus.ResponseType.Registed){
				isHandovering = false;
				yield break;
			}

			yield return StartCoroutine(RestoreData());

			///繋がったのでhandover_codeを作る
			Indicator.Show (30.0f);
			MFRequest request = MFRequest.AttachRequest (this.gameObject);
			yield return StartCoroutine ( request.StartRequest("handover_code" , string.Empty , MFRequest.ConnectionMode.Normal) );
			Indicator.Stop ();

			// Only on success or a resource version error is the code stored and the lock set.
			// CheckHandovering then shows the code. Any other error leaves the lock off, so no
			// popup opens.
			if(request.requestData.errorType == MFRequestErrorType.None || request.requestData.errorType == MFRequestErrorType.ResourceVersion ){
				Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
				string HandoverID = (string)dic["handover_code"];
				dataManager.systemSaveData.HandoverLockON();
				dataManager.systemSaveData.SetHandoverCode(HandoverID);
			}

			isHandovering = false;
			CheckHandovering();
			
		}
		
		#region リストア処理
		
		/// <summary>
		/// Polls the popup once per frame until it reports finished, then destroys it. Callers
		/// yield on this coroutine, so they continue only after the restore.
		/// </summary>
		private IEnumerator RestoreData()
		{
			RestorePopup RP = RestorePopup.Create(gameObject, true, true, false);
			while (RP.isFinish() == false){
				yield return null;
			}	
			RP.DestroyObject();


		}
		#endregion


		/// <summary>
		/// Asks for confirmation of the entered key; the answer comes back through
		/// HandOveredCheckYes or HandOveredCheckNo.
		/// </summary>
		public void HandOveredCheck(string key){
			HandOveredCheckPopup p = ObnedorTools.CreateFromResourcePrefabInParent<HandOveredCheckPopup>("Prefabs/Popup/HandOveredCheckPopup" , commonManager.popupRoot);
			p.SetTexts(key);
			p.SetToMessageObject(gameObject);
		}

		public void HandOveredCheckYes(string key){
			StartCoroutine(HandOveredStart(key));
		}

		public void HandOveredCheckNo(){
			TW = TwoButtonPopup.Create();
			TW.SetTexts("通知","中斷了繼承資料");
			TW.SetButtonLeft("OK" , delegate {
			});
		}

		/// <summary>
		/// When a UserID exists (non-zero), the current state is first force-synced and restored,
		/// as in HandOverStart. With UserID 0, that step is skipped.
		/// </summary>
		public IEnumerator HandOveredStart(string key){

			isHandovering = true;

			Indicator.Show (30.0f);

			///KeyString作る
			string keyStringText = key;

			///UserIDが発行されていない＝初回起動の時はスルー
			if(dataManager.systemSaveData.UserID != 0){

				APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus> ();
				yield return StartCoroutine ( api.Call() );
				Indicator.Stop ();

				///Serverへの接続が元々出来ていない時にファイル作成していない時はフォースファイルが作成されるか通信失敗して終了する
				if(api.responseType != APICallForceMainStatus.ResponseType.Registed){
					isHandovering = false;
					yield break;
				}

				yield return StartCoroutine(RestoreData());

			}

			///繋がったのでhandover_registを作る
			Indicator.Show (30.0f);
			MFRequest request = MFRequest.AttachRequest (this.gameObject);
			string param = string.Format ("&handover_code={0}" , keyStringText);
			// The request ignores the resource version type for its automatic reaction, and the
			// check below accepts that type together with None.
			request.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;
			
			yield return StartCoroutine ( request.StartRequest("handover_regist" , param , MFRequest.ConnectionMode.Normal) );

			Indicator.Stop ();
			
			if(request.requestData.errorType == MFRequestErrorType.None || request.requestData.errorType == MFRequestErrorType.ResourceVersion ){
				TwoButtonPopup popup = TwoButtonPopup.Create();

				// Response code 4141 shows a code-error popup and applies nothing. Any other code
				// here clears the lock, loads the returned user data, writes the save and
				// refreshes the user id before OK goes to Splash. Other error types open no popup
				// at all.
				if(request.requestData.responseCode == "4141"){
					popup.SetButtonLeft("OK" , delegate{
						return;
					});
					popup.SetTexts("錯誤","繼承代碼錯誤\n請再次確認");
				}else{
					DataManager.GetDataManager().systemSaveData.HandoverLockOFF();
					APIUserDataResult data = new APIUserDataResult(ObnedorTools.ToSimpleDictionary(request.requestData.data));
					yield return StartCoroutine(DataManager.GetDataManager().SetDataFromAPIResult(data));
					DataManager.GetDataManager().WriteSaveData();
					commonManager.TapjoyRefreshUserId();

					popup.SetTexts("通知","資料繼承完畢");
					popup.SetButtonLeft("OK" , delegate{
						SceneChange("Splash",FadeType.Now_Now);
					});

				}
			}

			isHandovering = false;
			
		}


		#region APIからのお知らせテキスト取得
		/// <summary>
		/// Records the current time in the save data, then requests news with all error types
		/// excluded from automatic handling. If needStopApp is set, the coroutine ends there and
		/// isGotNews stays false.
		/// </summary>
		private IEnumerator GetNews (){

			dataManager.systemSaveData.SetNowTimeForForceGoTitle();
			MFRequest request = MFRequest.AttachRequest (this.gameObject);
			request.ignoreAutoReactionErrorType = MFRequestErrorType.All;
			yield return StartCoroutine ( request.StartRequest("main_news" , string.Empty , MFRequest.ConnectionMode.Normal) );

			if(request.requestData.data == null){
				DeviceConsole.Log("req.requestData.data == null");
			}

			if(request.requestData.needStopApp){
				yield break;
			}

			isGotNews = true;

			if(request.requestData.errorType == MFRequestErrorType.None || request.requestData.errorType == MFRequestErrorType.ResourceVersion ){



				string Text = string.Empty;
				Dictionary<string, object> list = ObnedorTools.ToSimpleDictionary(request.requestData.data);
				if(list != null && list.Count > 0){
					foreach(object obj in list.Values){
						Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(obj);
						
						string time = dic["release_time"].ToString();
						
						// Characters 0–3, 4–5 and 6–7 of release_time become a bracketed
						// year/month/day prefix. A value shorter than eight characters makes
						// Substring throw. Each entry is this prefix plus the subject, a line
						// break, the message and a blank line.
						Text += "[" + time.Substring(0,4) + "/" + time.Substring(4,2) + "/" + time.Substring(6,2) + "]";
						Text += dic["subject"].ToString();
						Text += "\n";
						Text += dic["message"] + "\n";
						Text += "\n";
					}
				}else{
					Text = string.Empty;
				}
				SetLogText(Text , 24);


				////工事レベルセット
				dataManager.systemSaveData.SetSystemLevel(request.requestData.AppSystemLockResult);

				///0なら工事中を非表示を解く

				if(dataManager.systemSaveData.system_lock_level == 0){
					// Only lock level 0 shows HideObject, fading it to full alpha over half a
					// second. TopMenuManager reads the same level.
					HideObject.SetActive(true);
					TweenAlpha.Begin(HideObject , 0.5f , 1f);
				}

			}

		}

		/// <summary>
		/// After setting the text, adds a collider to the label's parent and refreshes the scroll
		/// bars, so the new text length can be scrolled.
		/// </summary>
		public void SetLogText(string Text , int fontSize){
			NewsText.fontSize = fontSize;
			NewsText.text = Text;
			NGUITools.AddWidgetCollider(NewsText.transform.parent.gameObject);
			scrollView.UpdateScrollbars();
		}
		#endregion

		public void FinishApplication(){
			UnityEngine.Application.Quit();
		}

		public void HandOverGuide(){
			Application.OpenURL(DataManager.URL_UserGuideHandover);
		}

		void Update(){

			if(isAnimation || dataManager.systemSaveData.HandoverLock || isHandovering){
				TouchButton.SetActive(false);
			}else{
				TouchButton.SetActive(true);
			}

			/// インジケーター
			if (lastConnecting != connencting)
			{
				// Show and Stop run only on a change of connencting, not every frame.
				if (connencting)
				{
					Indicator.Show(30);
				}
				else
				{
					Indicator.Stop();
				}
				lastConnecting = connencting;
			}
		}

		/// <summary>
		/// TopMenu and NetworkErrorBody also call this directly before leaving the scene.
		/// </summary>
		void OnDestroy(){
			Indicator.Stop();
		}

		#region コールバック
		/// <summary>
		/// 「タッチしてはじめる」が押された
		/// </summary>
		public void TopMenu()
		{
			// Refuses while a handover is locked or running, or when canDoAfterTouch refuses.
			// Otherwise goes to GameMainWait when BackDL reports the minimum data set, else to
			// TopMenu.
			if(dataManager.systemSaveData.HandoverLock || isHandovering){
				return;
			}

			if(!dataManager.canDoAfterTouch()){
				return;
			}

			OnDestroy();

			if(BackDL.haveMinimunDataSet()){
				SceneChange("GameMainWait",FadeType.Normal);
			}else{
				SceneChange("TopMenu",FadeType.Normal);
			}
		}

		public void OnGoDebugMode() {
		}

		public void Dummy()
		{

		}

		/// <summary>
		/// OK reloads the Title scene through NetworkErrorBody.
		/// </summary>
		public void NetworkError(){

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts("錯誤" , "發生了通信錯誤\n請在通信安定的狀態下再次嘗試");
			popup.SetButtonRight("OK" , delegate{
				NetworkErrorBody();
			});
		}

		public void NetworkErrorBody(){
			OnDestroy();
			SceneChange("Title",FadeType.Normal_Now);
		}
		#endregion

		#region Login

		/// <summary>
		/// Setting connencting first lets the next Update show the indicator while the login
		/// coroutine runs.
		/// </summary>
		public void Login(){
			connencting = true;

			StartCoroutine(LoginInternal ());
		}


		/// <summary>
		/// Waits one frame, then reads the main status. Registered and resource-version-error
		/// responses proceed, and NoRegist tries a new registration. Any other result proceeds only
		/// if a UserID already exists; otherwise it shows the network error.
		/// </summary>
		public IEnumerator LoginInternal(){

			yield return null;

			APICallFirstMainStatus api = gameObject.AddComponent<APICallFirstMainStatus> ();
			yield return StartCoroutine ( api.Call() );

			DeviceConsole.Log("LoginInternal");
			if( api.responseType == APICallFirstMainStatus.ResponseType.Registed ){
				
				DeviceConsole.Log("APICallFirstMainStatus.ResponseType.Registed");
				TopMenu();
				
			}else if(api.responseType == APICallFirstMainStatus.ResponseType.NoRegist){
				
				APICallUserRegist api2 = gameObject.AddComponent<APICallUserRegist> ();
				yield return StartCoroutine ( api2.Call() );
				
				if(api2.isRegisted){
					DeviceConsole.Log("api2.isRegisted");
					TopMenu();
				}else{
					DeviceConsole.Log("!= api2.isRegisted");
					///ネット接続エラー処理を表示
					NetworkError();
				}
				connencting = false;
				
			}else if(api.responseType == APICallFirstMainStatus.ResponseType.ResourceVersionError){
				DeviceConsole.Log("APICallFirstMainStatus.ResponseType.ResourceVersionError");
				TopMenu();
			}else{
				DeviceConsole.Log("Network Error or other SystemNetworkError");

				if(dataManager.systemSaveData.UserID != 0){
					DeviceConsole.Log("exist user:go TopMenu");
					TopMenu();
				}else{
					DeviceConsole.Log("go Title");
					///ネット接続エラー処理を表示
					NetworkError();
				}
				connencting = false;
			}

		}
		#endregion

		/// <summary>
		/// Releases the intro block on TouchButton set in Start.
		/// </summary>
		public void AnimationEnd(){
			isAnimation = false;
		}

		public void GoYoutube(){
			Application.OpenURL(DataManager.URL_Youtube);
		}
	}
}
