/*
 * Runs the top menu. Start hides the obj list, replays a closing animation when returning from one
 * of four submenu scenes, syncs status and information, fades in and waits for the restore. Only
 * then does it allow button input. Every button handler checks bAnimation, bButtonOK and
 * canDoAfterTouch. The four menu buttons set bAnimation, slide their menu open while sliding
 * others aside, swap the header switch and fade the background. The open tween's finish callback
 * changes scene. Update re-enables the obj list once popupRoot has no children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Obnedor
{
	public class TopMenuManager : SceneBase
	{
		#region フィールド変数
		[SerializeField]GameObject TopObject = null;
		[SerializeField]InformationUpdater infoUpdate = null;
		


		#region メニュー開閉アニメーション
		/// <summary>
		/// Local position a menu root tweens to when opening and starts from when closing; all four
		/// roots share it.
		/// </summary>
		[SerializeField] Vector3 MenuOpenPos = Vector3.zero;
		[SerializeField] float MenuAnimeDuration = 0.4f;
		[SerializeField] AnimationCurve animationCurveMenu = null;
		/// <summary>
		/// Distance other roots slide up while a menu opens. MenuBackAnime starts them this far up
		/// and slides them back down.
		/// </summary>
		[SerializeField] float MenuHideMove = 52f;
		[SerializeField] AnimationCurve animationCurveHide = null;

		[SerializeField] GameObject ChapterRoot = null;
		[SerializeField] GameObject IllustrationRoot = null;
		[SerializeField] GameObject ShopRoot = null;
		[SerializeField] GameObject MailRoot = null;

		/// 開いてるときの矢印
		[SerializeField] AnimationCurve animationCurveRoll = null;
		[SerializeField] GameObject ChapterRoll = null;
		[SerializeField] GameObject IllustrationRoll = null;
		[SerializeField] GameObject ShopRoll = null;
		[SerializeField] GameObject MailRoll = null;

		//ヘッダーのTOP⇔開いた時の「戻る」ボタンのスイッチ
		[SerializeField] AnimationCurve animationCurveSwitch = null;
		[SerializeField] GameObject SwitchObjctDefault = null;
		[SerializeField] GameObject SwitchObjctChange = null;

		//白く透けている背景
		[SerializeField] AnimationCurve animationCurveAlpha = null;
		[SerializeField] GameObject TopBack = null;

		DataManager dataManager;

		bool bButtonOK = false;		//ボタンを押していいか。
		bool bAnimation = false;	//アニメーション中か

		#endregion

		#endregion

		/// <summary>
		/// Objects toggled together by setObjActive; hidden from OnAwake until Start or Update
		/// enables them.
		/// </summary>
		[SerializeField] List<GameObject> obj;
		[SerializeField] GameObject hideObject;

		/// <summary>
		/// Last value passed to setObjActive. Update reads it, so it re-enables the list only while
		/// it is hidden.
		/// </summary>
		bool objActive;

		protected override void OnAwake(){
			objActive = true;
			setObjActive(false);
		}
		
		 IEnumerator Start()
		{
			dataManager = commonManager.GetOptionManager<DataManager>();

			// hideObject is shown only when the stored system lock level is 0.
			if(dataManager.systemSaveData.system_lock_level == 0){
				hideObject.SetActive(true);
			}else{
				hideObject.SetActive(false);
			}

			if(Aspect.isOverIPHONE5byRate())
			{
				TopObject.transform.localPosition = new Vector3(0f, 89f, 0f);
			}

			// SceneFrom is removed after reading, so a later entry without a new value plays no
			// return animation. Each branch slides back what the matching button moved:
			// Illustration also brings ShopRoot back, and ChapterJump brings both IllustrationRoot
			// and ShopRoot back. Only these close tweens carry animationEnd, which clears
			// bAnimation.
			if(dataManager.nextSceneParam.ContainsKey ("SceneFrom"))
			{
				string sceneName = dataManager.nextSceneParam["SceneFrom"].ToString();
				dataManager.nextSceneParam.Remove("SceneFrom");
				
				if(sceneName == "Shop")
				{
					bAnimation = true;
					MenuCloseAnime(ShopRoot , new EventDelegate(this , "animationEnd") , ShopRoll);
					BuckButtonSwtich(true);
					TopBackGroundImageAlpha(true);
				}
				else if(sceneName == "MailBox")
				{
					bAnimation = true;
					MenuCloseAnime(MailRoot , new EventDelegate(this , "animationEnd") , MailRoll);
					BuckButtonSwtich(true);
					TopBackGroundImageAlpha(true);
				}
				else if(sceneName == "Illustration")
				{
					bAnimation = true;
					MenuCloseAnime(IllustrationRoot , new EventDelegate(this , "animationEnd") , IllustrationRoll);
					MenuBackAnime(ShopRoot);
					BuckButtonSwtich(true);
					TopBackGroundImageAlpha(true);
				}		
				else if(sceneName == "ChapterJump")
				{
					bAnimation = true;
					MenuCloseAnime(ChapterRoot , new EventDelegate(this , "animationEnd") , ChapterRoll);
					MenuBackAnime(IllustrationRoot);
					MenuBackAnime(ShopRoot);
					BuckButtonSwtich(true);
					TopBackGroundImageAlpha(true);
				}
			}
			

			// Order: main status, information update, fade-in, restore. bButtonOK stays false
			// until all four finish, so every button handler refuses before then.
			APICallMainStatus api = gameObject.AddComponent<APICallMainStatus> ();
			yield return StartCoroutine ( api.Call() );

			yield return StartCoroutine(infoUpdate.UpdateIndicator());
			yield return StartCoroutine(FadeIn());		
			yield return StartCoroutine (RestoreData ());

			// If either ShowGainDailyWing or ShowForceServerAccess returns true, obj stays hidden
			// here. Update enables it once popupRoot is empty.
			if( NetworkPopup.ShowGainDailyWing() == false && NetworkPopup.ShowForceServerAccess() == false){
				setObjActive(true);
			}

			bButtonOK = true;
		}

		void Update(){
		
			// Acts once after Start finishes: it needs obj hidden, buttons allowed and no child
			// left under popupRoot.
			if(!objActive && bButtonOK && commonManager.popupRoot.transform.childCount == 0){
				setObjActive(true);
			}
		}

		
		#region リストア処理
		
		private IEnumerator RestoreData()
		{
			// Same polling as the title screen's restore, but the third argument to Create here is
			// false.
			RestorePopup RP = RestorePopup.Create(gameObject, true, false, false);

			while (RP.isFinish() == false){
				yield return null;
			}	
			RP.DestroyObject();
		}
		#endregion

		#region コールバック
		/// <summary>
		/// 「弟子をさそう」が押された
		/// </summary>
		public IEnumerator Invite()
		{
			// Same three checks as every button handler; yield break ends the coroutine without
			// opening anything.
			if(bAnimation)
			{
				yield break;
			}

			if(!bButtonOK){
				yield break;
			}
			
			if(!dataManager.canDoAfterTouch()){
				yield break;
			}

			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent( "Prefabs/Popup/InvitationExplainPopup" , commonManager.popupRoot);
			InvitationExplainPopup IEP = go.GetComponent<InvitationExplainPopup>();
			// The explanation popup calls InvitePopup, which opens the code entry popup bound to
			// this object.
			IEP.SetCallBack(InvitePopup);
		}

		public void InvitePopup()
		{	
			GameObject popup = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationPopup" , commonManager.popupRoot);
			InvitationPopup ivp = popup.GetComponent<InvitationPopup>();
			ivp.setInvitationBody(gameObject);
		}
		
		/// <summary>
		/// 「プレゼントコード」が押された
		/// </summary>
		public void Present()
		{
			GameObject present = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/PresentCodePopup" , commonManager.popupRoot);
		}


		/// <summary>
		/// An empty key or an existing InviteeFlag produces a notice without any request. Otherwise
		/// the code goes to main_invite. Known response codes map to fixed messages, and 2000 also
		/// changes the title. An unknown code shows the server's errorMessage.
		/// </summary>
		public IEnumerator InviteBody(string keyStringText)
		{
			
			string message = string.Empty;
			string title = "通知";
			
			if(string.IsNullOrEmpty(keyStringText))
			{			//キーが空
				message = "請輸入招待代碼";
			}			
			else if(dataManager.systemSaveData.InviteeFlag)
			{		///すでに招待受けている
				message = "已經招待過了";
			}else
			{
				
				Indicator.Show(30.0f);
				MFRequest request = MFRequest.AttachRequest(gameObject);
				string param = string.Format ("&invite_code={0}" , keyStringText);
				yield return StartCoroutine(request.StartRequest("main_invite" , param , MFRequest.ConnectionMode.Normal ) );
				
				if(request.requestData.errorType == MFRequestErrorType.None || request.requestData.errorType == MFRequestErrorType.ResourceVersion)
				{
					if(request.requestData.responseCode == "2000")
					{
						message = "感謝輸入招待代碼!\n追加了禮物、\n敬請利用";
						title = "招待代碼受理完畢";
					}
					else if(request.requestData.responseCode == "4121")
					{
						message = "已經招待過了";
						
						if(!string.IsNullOrEmpty(request.requestData.errorMessage)) message = request.requestData.errorMessage;
						
					}
					else if(request.requestData.responseCode == "4122")
					{
						message = "招待代碼錯誤\n請再次確認";
					}
					else if(request.requestData.responseCode == "4123")
					{
						message = "招待代碼登錄失敗";
					}
					else if(request.requestData.responseCode == "4124")
					{
						message = "此招待代碼無法使用";
					}
					else
					{
						message = request.requestData.errorMessage;
					}				
				}
				else{
					// Any error type other than None or resource version ends the coroutine with
					// no popup, as does a failed forced sync below.
					Indicator.Stop();
					yield break;
				}
				
				// After any server answer, the status is force-synced and infoUpdate refreshed
				// before the result popup opens.
				APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus> ();
				yield return StartCoroutine ( api.Call() );
				if(api.responseType != APICallForceMainStatus.ResponseType.Registed){
					Indicator.Stop();
					yield break;
				}

				yield return StartCoroutine(infoUpdate.UpdateIndicator());

				Indicator.Stop();
			}
			
			TwoButtonPopup pop = TwoButtonPopup.Create();
			pop.SetTexts(title, message);
			pop.SetButtonLeft("OK", delegate {
			});
		}
		
		
		
		/// <summary>
		/// 「プレゼントリスト」が押された
		/// </summary>
		public IEnumerator PresentHistory()
		{
			if(bAnimation)
			{
				yield break;
			}
			
			if(!bButtonOK){
				yield break;
			}
			
			if(!dataManager.canDoAfterTouch()){
				yield break;
			}
			
			ObnedorTools.CreateFromResourcePrefabInParent( "Prefabs/Popup/logPopup" ,commonManager.popupRoot);
			// Along with opening the log popup, infoUpdate's GameObject is deactivated.
			infoUpdate.gameObject.SetActive(false);
		}

		/// <summary>
		/// 「ゲームスタート」が押された
		/// </summary>
		public IEnumerator GameStart()
		{
			if(bAnimation)
			{
				yield break;
			}
			
			if(!bButtonOK){
				yield break;
			}
			
			if(!dataManager.canDoAfterTouch()){
				yield break;
			}

			// When a minimum set is required and the autosaved chapter is not yet downloaded, goes
			// to DataDL with SceneFrom set to GameMain; otherwise goes straight to GameMain.
			if(dataManager.gameRootData.IsRequireMinimumSet() && !BackDL.hasChapter(dataManager.autoSaveData.Chapter))
			{
				dataManager.nextSceneParam["SceneFrom"] = "GameMain";
				// 最低限必要な分のDLシーンへ
				SceneChange("DataDL",FadeType.Normal);
			}
			else
			{
				SceneChange("GameMain",FadeType.Normal);
			}
		}

		public IEnumerator Return()
		{
			if(bAnimation)
			{
				yield break;
			}
			
			if(!bButtonOK){
				yield break;
			}
			
			if(!dataManager.canDoAfterTouch()){
				yield break;
			}

			SceneChange("Title", FadeType.Now_Now);

		}


		private void MenuOpenAnime(GameObject open , EventDelegate call , GameObject roll)
		{
			// call is attached to the position tween, so it fires when the slide ends. The arrow
			// rotates over the same duration toward the rotation built from (0, 0, 180, 1).
			TweenPosition tp = TweenPosition.Begin(open , MenuAnimeDuration , MenuOpenPos);
			tp.animationCurve = animationCurveMenu;

			if(call != null)
			{
				tp.AddOnFinished(call);
			}

			TweenRotation tr = TweenRotation.Begin(roll , MenuAnimeDuration , new Quaternion(0f , 0f , 180f ,1f));
			tr.animationCurve = animationCurveRoll;
		}

		private void MenuCloseAnime(GameObject close , EventDelegate call , GameObject roll)
		{
			// Reverse of MenuOpenAnime. The current position is read before snapping to
			// MenuOpenPos, so the object must be at its closed position when this is called. The
			// arrow snaps to the open rotation and tweens back to identity.
			Vector3 pos = close.transform.localPosition;
			close.transform.localPosition = MenuOpenPos;
			TweenPosition tp = TweenPosition.Begin(close , MenuAnimeDuration , pos);
			tp.animationCurve = animationCurveMenu;

			if(call != null)
			{
				tp.AddOnFinished(call);
			}
			
			roll.transform.localRotation = new Quaternion(0f , 0f , 180f ,1f);
			TweenRotation tr = TweenRotation.Begin(roll , MenuAnimeDuration , new Quaternion(0f , 0f ,0f , 1f));
			tr.animationCurve = animationCurveRoll;
		}

		private void MenuHideAnime(GameObject hide)
		{
			Vector3 pos = hide.transform.localPosition;
			// Example: at y 100 with the default 52, the root ends at y 152.
			pos = new Vector3(pos.x , pos.y + MenuHideMove, pos.z);
			TweenPosition tp = TweenPosition.Begin(hide , MenuAnimeDuration , pos);
			tp.animationCurve = animationCurveHide;
		}

		private void MenuBackAnime(GameObject hide)
		{
			Vector3 pos = hide.transform.localPosition;
			// Jumps up by MenuHideMove, then tweens back down to the position it had on entry.
			hide.transform.localPosition = new Vector3(pos.x , pos.y + MenuHideMove, pos.z);
			TweenPosition tp = TweenPosition.Begin(hide , MenuAnimeDuration , pos);
			tp.animationCurve = animationCurveHide;
		}

		/// <summary>
		/// false tweens each switch object to the other's current position, swapping them. true
		/// first places each at the other's position and tweens it back to its own, replaying the
		/// swap in reverse.
		/// </summary>
		private void BuckButtonSwtich(bool revers)
		{
			Vector3 defaultPos = SwitchObjctDefault.transform.localPosition;
			Vector3 changePos = SwitchObjctChange.transform.localPosition;

			TweenPosition tp;
			if(revers)
			{
				SwitchObjctDefault.transform.localPosition = changePos;
				tp = TweenPosition.Begin(SwitchObjctDefault , MenuAnimeDuration , defaultPos);
				tp.animationCurve = animationCurveSwitch;

				SwitchObjctChange.transform.localPosition = defaultPos;
				tp = TweenPosition.Begin(SwitchObjctChange , MenuAnimeDuration , changePos);
				tp.animationCurve = animationCurveSwitch;
			}
			else
			{	
				tp = TweenPosition.Begin(SwitchObjctDefault , MenuAnimeDuration , changePos);
				tp.animationCurve = animationCurveSwitch;

				tp = TweenPosition.Begin(SwitchObjctChange , MenuAnimeDuration , defaultPos);
				tp.animationCurve = animationCurveSwitch;
			}
		}

		private void TopBackGroundImageAlpha(bool hide)
		{
			// Runs for half of MenuAnimeDuration. true fades 1 to 0 at once. false fades 0 to 1
			// after a half-duration delay, so with the default 0.4 it runs from 0.2 to 0.4
			// seconds.
			TweenAlpha tw = UITweener.Begin<TweenAlpha>(TopBack, MenuAnimeDuration/2.0f);
			tw.animationCurve = animationCurveAlpha;

			if(hide)
			{
				tw.from = 1.0f;
				tw.to = 0.0f;
				tw.delay = 0f;
			}
			else
			{
				tw.from = 0.0f;
				tw.to = 1.0f;
				tw.delay = MenuAnimeDuration/2.0f;
			}
		}

		/// <summary>
		/// These four are finish callbacks named by string in the EventDelegate calls, so renaming
		/// them breaks those links.
		/// </summary>
		public void toChapterJump()
		{
			SceneChange("ChapterJump", FadeType.Now_Now);
		}

		public void toIllustration()
		{
			SceneChange("Illustration", FadeType.Now_Now);
		}

		public void toShop()
		{
			SceneChange("Shop", FadeType.Now_Now);
		}

		public void toMail()
		{
			SceneChange("MailBox", FadeType.Now_Now);
		}

		/// <summary>
		/// チャプター/ボタン
		/// </summary>
		public void ButtonChapter()
		{
			if(bAnimation)
			{
				return;
			}

			if(!bButtonOK)
			{
				return;
			}
			
			if(!dataManager.canDoAfterTouch())
			{
				return;
			}

			// Set before the tweens start, so further taps are refused during the animation.
			bAnimation = true;

			// Chapter hides both Illustration and Shop, Illustration hides only Shop, and Shop and
			// Mail hide nothing. The return path in Start slides back exactly these.
			MenuOpenAnime(ChapterRoot , new EventDelegate(this , "toChapterJump") , ChapterRoll);
			MenuHideAnime(IllustrationRoot);
			MenuHideAnime(ShopRoot);
			BuckButtonSwtich(false);
			TopBackGroundImageAlpha(false);
		}

		/// <summary>
		/// イラスト/ボタン
		/// </summary>
		public void ButtonIllustration()
		{
			if(bAnimation)
			{
				return;
			}
			
			if(!bButtonOK)
			{
				return;
			}
			
			if(!dataManager.canDoAfterTouch())
			{
				return;
			}

			bAnimation = true;

			MenuOpenAnime(IllustrationRoot , new EventDelegate(this, "toIllustration") , IllustrationRoll);
			MenuHideAnime(ShopRoot);
			BuckButtonSwtich(false);
			TopBackGroundImageAlpha(false);
		}

		/// <summary>
		/// ショップ/ボタン
		/// </summary>
		public void ButtonShop()
		{
			if(bAnimation)
			{
				return;
			}
			
			if(!bButtonOK)
			{
				return;
			}
			
			if(!dataManager.canDoAfterTouch())
			{
				return;
			}

			bAnimation = true;

			MenuOpenAnime(ShopRoot , new EventDelegate(this , "toShop") , ShopRoll);
			BuckButtonSwtich(false);
			TopBackGroundImageAlpha(false);

		}

		/// <summary>
		/// メール/ボタン
		/// </summary>
		public void ButtonMail()
		{
			if(bAnimation)
			{
				return;
			}
			
			if(!bButtonOK)
			{
				return;
			}
			
			if(!dataManager.canDoAfterTouch())
			{
				return;
			}

			bAnimation = true;

			MenuOpenAnime(MailRoot , new EventDelegate(this , "toMail") , MailRoll);
			BuckButtonSwtich(false);
			TopBackGroundImageAlpha(false);
		}

		/// <summary>
		/// アニメーション終了
		/// </summary>
		public void animationEnd()
		{
			// Named by string in the close-tween EventDelegates built in Start.
			bAnimation = false;
		}

		/// <summary>
		/// Sets every object in obj, then records the value for Update.
		/// </summary>
		public void setObjActive(bool active){
			foreach( GameObject go in obj ){
				go.SetActive(active);
			}
			objActive = active;
		}

		#endregion
	}
}
