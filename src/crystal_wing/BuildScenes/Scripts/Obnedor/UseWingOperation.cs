/*
 * Gets the player a wing to continue. Start tries a pocket wing first, then a stock wing, and
 * otherwise offers a purchase. With AutoUseWing on, a wing is spent at once: WingFall is shown,
 * the flag and restart callbacks fire, and the object is destroyed 4.2 seconds later. Otherwise a
 * confirmation popup is spawned after half a second and calls back into the public handlers. The
 * purchase path has several steps. _BuyOneWing restores pending purchases and refreshes status
 * through the API. BuyAndUseOneWing then raises a flag that Update turns into BuyAndUseOneWing_co,
 * which waits for the product ID and starts the store purchase. A success refreshes status again,
 * spends a stock wing and shows the completion popup. OnBuyError and NotBuyWing rerun Start so the
 * choice is made again from fresh counts.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class UseWingOperation : MonoBehaviour
	{
		[SerializeField]
		private GameObject WingFall;

		private SceneBase sceneBase;
		private CommonManager commonManager;
		private DataManager	dataManager;

		private System.Action flagCallback;
		private System.Action restartCallback;
		
		private ShopObject shopObject;

		/// <summary>
		/// Request flag read by Update; it is set only by BuyAndUseOneWing and cleared by
		/// BuyAndUseOneWing_co.
		/// </summary>
		private bool				bBuyAndUseOneWing = false;
		private RestorePopup.Status reStatus = RestorePopup.Status.Non;

		private void Awake()
		{
			dataManager = DataManager.GetDataManager();
			// WingFall stays hidden unless a wing is auto-used.
			WingFall.SetActive(false);
		}
		
		private IEnumerator Start()
		{
			sceneBase = ObnedorTools.FindObject<SceneBase>();
			commonManager = CommonManager.GetInstance();

			// Pocket wings come first: with WingNum 0 and StockWingNum 2 the stock branch runs,
			// and with both at 0 the buy popup is shown.
			if (dataManager.limiterItems.WingNum > 0)
			{
				if( dataManager.systemSaveData.AutoUseWing )
				{
					WingFall.SetActive(true);

					dataManager.UsePocketWing();
					DoFlagCallback();

					DoRestartCallback();

					// The callbacks have already fired; the object lingers 4.2 seconds with
					// WingFall active before removing itself.
					yield return new WaitForSeconds(4.2f);

					Destroy(this.gameObject);
				}
				else
				{
					yield return new WaitForSeconds(0.5f);

					GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/UseWingPopup", commonManager.popupRoot);
					UseWingPopup UWP = go.GetComponent<UseWingPopup>();
					UWP.InitParameter(this);
				}
			}
			else if (dataManager.limiterItems.StockWingNum > 0)
			{
				if( dataManager.systemSaveData.AutoUseWing )
				{
					WingFall.SetActive(true);

					dataManager.UseStockWing();
					DoFlagCallback();

					DoRestartCallback();

					yield return new WaitForSeconds(4.2f);

					Destroy(this.gameObject);
				}
				else
				{
					yield return new WaitForSeconds(0.5f);

					GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/UseStockWingPopup", commonManager.popupRoot);
					UseStockWingPopup USWP = go.GetComponent<UseStockWingPopup>();
					USWP.InitParameter(this);
				}
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
				
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/BuyWingPopup", commonManager.popupRoot);
				BuyWingPopup BWP = go.GetComponent<BuyWingPopup>();
				BWP.InitParameter(this);
			}
		}

		private void Update()
		{
			// The coroutine clears the flag on its first line, so each request starts exactly one
			// purchase coroutine.
			if(bBuyAndUseOneWing)
			{
				StartCoroutine( BuyAndUseOneWing_co() );
			}
		}

		public void SetRestartCallBack(System.Action callback)
		{
			restartCallback = callback;
		}
		
		public void SetFlagCallback(System.Action callback)
		{
			flagCallback = callback;
		}

		private void DoRestartCallback()
		{
			if(restartCallback == null){
				return;
			}
			restartCallback();
		}

		private void DoFlagCallback()
		{
			if(flagCallback == null){
				return;
			}
			flagCallback();
		}

		/// <summary>
		/// The restart callback does not run here; it runs later in CompleteUseWing.
		/// </summary>
		public void YesUseWing()
		{
			dataManager.UsePocketWing();
			DoFlagCallback();

			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/CompleteUseWingPopup", commonManager.popupRoot);
			CompleteUseWingPopup CUWP = go.GetComponent<CompleteUseWingPopup>();
			CUWP.InitParameter(this);
		}

		public void NoUseWing()
		{
			if(Application.platform == RuntimePlatform.WindowsPlayer)
			{
				sceneBase.SceneChange("DataLoad", FadeType.Normal);
			}
			else
			{
				sceneBase.SceneChange("TopMenu", FadeType.Normal);
			}
		}
		
		public void CompleteUseWing()
		{
			StartCoroutine( CompleteUseWing_co() );
		}

		private IEnumerator CompleteUseWing_co()
		{
			//次のシーンに処理を遷移
			DoRestartCallback();

			//自分を消す
			Destroy(gameObject);

			yield return null;
		}
		
		
		public void YesUseStockWing()
		{
			dataManager.UseStockWing();
			DoFlagCallback();
			
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/CompleteUseStockWingPopup", commonManager.popupRoot);
			CompleteUseStockWingPopup CUWP = go.GetComponent<CompleteUseStockWingPopup>();
			CUWP.InitParameter(this);
		}
		
		/// <summary>
		/// Unlike NoUseWing, this always goes to TopMenu whatever the platform.
		/// </summary>
		public void NoUseStokWing()
		{
			sceneBase.SceneChange("TopMenu", FadeType.Normal);
		}
		
		/// <summary>
		/// Runs the restart callback directly rather than through a coroutine, then destroys this
		/// object.
		/// </summary>
		public void CompleteUseStockWing()
		{
			DoRestartCallback();
			
			//自分を消す
			Destroy(gameObject);
		}

		public void BuyOneWing()
		{
			StartCoroutine( _BuyOneWing() );
		}
		
		private IEnumerator RestoreData(bool bSilent)
		{
			// Reset first so a result from an earlier restore cannot be read as this one's.
			reStatus = RestorePopup.Status.Non;
			RestorePopup RP = RestorePopup.Create(this.gameObject, true, true, bSilent);
			while (!RP.isFinish())
				yield return null;
			// The status is copied before the popup is destroyed, since it is read from the popup.
			reStatus = RP.status;
			RP.DestroyObject();
		}
		
		private IEnumerator _BuyOneWing()
		{
			// Shows the indicator for 30 only if it is not already showing.
			if (!Indicator.isShow())
			{
				Indicator.Show(30.0f);
			}
			// 買う前に復元しとく
			yield return StartCoroutine(RestoreData(true));
			// If the restore recovered a purchase, no new purchase is made; the player is told and
			// OK returns to the menu.
			if (reStatus == RestorePopup.Status.RestoreSuccess)
			{
				TwoButtonPopup tbp = TwoButtonPopup.Create();
				tbp.SetTexts("尚未反映的Item", "出現了未反映到遊戲內的已購入Item\n已正確反映，請在首頁畫面確認");
				tbp.SetButtonLeft("OK", new System.Action(() => {
					sceneBase.SceneChange("TopMenu", FadeType.Normal);
				}));
			}
			else
			{
				// API実行しておく
				global::APICallForceMainStatus api = this.gameObject.AddComponent<global::APICallForceMainStatus>();
				yield return StartCoroutine(api.Call());
				Indicator.Stop();
				// Anything other than Registed ends the flow here, with no popup shown.
				if (api.responseType != global::APICallForceMainStatus.ResponseType.Registed)
				{
					// 通信失敗時は後続の処理をスキップ
					yield break;
				}
				else
				{
					// A stock wing present after the refresh is treated as an unreflected purchase
					// and sends the player to the menu rather than buying again.
					if (dataManager.limiterItems.StockWingNum > 0)
					{
						TwoButtonPopup tbp = TwoButtonPopup.Create();
						tbp.SetTexts("尚未反映的Item", "出現了未反映到遊戲內的已購入Item\n已正確反映，請在首頁畫面確認");
						tbp.SetButtonLeft("OK", new System.Action(() => {
							sceneBase.SceneChange("TopMenu", FadeType.Normal);
						}));
					}
					else
					{
						BuyAndUseOneWing();
					}
				}
			}
		}

		public void GotoShop()
		{
			sceneBase.SceneChange("Shop", FadeType.Normal);
		}
		
		public void GotoTitle()
		{
			GotoMenu();
		}

		public void GotoMenu()
		{
			sceneBase.SceneChange("TopMenu", FadeType.Normal);
		}

		public void BuyAndUseOneWing()
		{
			// When offline, nothing is purchased; the error popup's OK jumps to Splash with no
			// fade.
			if(MFRequest.isConnected == false)
			{
				TwoButtonPopup tbp = TwoButtonPopup.Create();
				tbp.SetTexts("通知", "發生了通信錯誤\n請確認是否在可通信的狀態");
				tbp.SetButtonRight("OK", new System.Action(() => {
					sceneBase.SceneChange("Splash", FadeType.Now_Now);
					}));

				return;
			}

			bBuyAndUseOneWing = true;
		}
		
		private IEnumerator BuyAndUseOneWing_co()
		{
			bBuyAndUseOneWing = false;
			
			Indicator.Show(30.0f);

			string productID = null;

			// The ShopObject is created once and reused on later attempts; its product-check error
			// goes to OnBuyInitError.
			if(shopObject == null)
			{
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Payment/ShopObject", this.gameObject);
				shopObject = go.GetComponent<ShopObject>();
				shopObject.SetCheckProductErrorReturnCallBack(new System.Action(OnBuyInitError));

				shopObject.SetPopupSize2Mini();
			}
			
			DeviceConsole.Log("BuyAndUseOneWing_co -> make ShopObject");

			//商品情報が初期化されるまで待機
			while(true)
			{
				// Polled every 0.1 seconds: null means still initializing and a string longer than
				// 2 is a usable ID. "NG" is logged as an HTTP error and ends quietly. Any other
				// short value shows a not-found popup.
				productID = shopObject.GetOneWingProductID();
				
				if(productID == null)
				{
					//まだ初期化中
					DeviceConsole.Log("wait product init");
					TextVRAM.addText("wait product init");
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					if(2 < productID.Length)
					{
						DeviceConsole.Log("got product list");
						TextVRAM.addText("got product list");
						break;
					}
					else if(productID.CompareTo("NG") == 0)
					{
						DeviceConsole.Log("product list not got !!! (http error)");
						yield break;
					}
					else
					{
						//商品の途中取得で終わってる
						TextVRAM.addText("product init error");
						
						DeviceConsole.Log("product init error !!! (not found the item)");

						TwoButtonPopup tbp = TwoButtonPopup.Create();
						tbp.SetTexts("錯誤", "找不到Item");
						tbp.SetButtonLeft("返回", GotoTitle);
						
						yield break;
					}
				}
			}
			
			DeviceConsole.Log("product init end");
			TextVRAM.addText("product init end");
			
			//メッセージをつくる
			string mess = "[n]感謝購入\n金羽毛：{0}⇒[a]{1}";
			// The counts are fixed, so "{0}⇒[a]{1}" always becomes "0⇒[a]1" before the tags are
			// swapped for colour codes.
			mess = string.Format(mess, 0, 1);
			
			//課金メッセージ作成
			mess = mess.Replace("[n]", "[321400]");
			mess = mess.Replace("[a]", "[0000ff]");
			
			//アイテムを購入
			if(shopObject.BuyItem(productID, OnBuySuccess, OnBuyError, mess) == true)
			{
				DeviceConsole.Log("Buy Item Started");
				TextVRAM.addText("Buy Item Started");
			}
			else
			{
				DeviceConsole.Log("Buy Item Start Error");
				TextVRAM.addText("Buy Item Start Error");
				
				TwoButtonPopup tbp = TwoButtonPopup.Create();
				tbp.SetTexts("錯誤", "找不到Item");
				tbp.SetButtonLeft("返回", GotoTitle);
			}
		}
		
		public void OnBuySuccess()
		{
			StartCoroutine(BuySuccess());
		}
		
		private IEnumerator BuySuccess()
		{
			global::APICallForceMainStatus api = this.gameObject.AddComponent<global::APICallForceMainStatus>();
			yield return StartCoroutine(api.Call());
			if (api.responseType != global::APICallForceMainStatus.ResponseType.Registed)
			{
				// 通信失敗時は後続の処理をスキップ
				yield break;
			}
			
			// The bought wing is spent as a stock wing, the same steps as YesUseStockWing, but
			// only after the status refresh returns Registed.
			dataManager.UseStockWing();
			DoFlagCallback();
			
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/CompleteUseStockWingPopup", commonManager.popupRoot);
			CompleteUseStockWingPopup CUWP = go.GetComponent<CompleteUseStockWingPopup>();
			CUWP.InitParameter(this);
		}
		
		/// <summary>
		/// A product-check failure sends the player to Splash with no fade.
		/// </summary>
		public void OnBuyInitError()
		{
			sceneBase.SceneChange("Splash", FadeType.Now_Now);
		}
		
		public void OnBuyError()
		{
			//課金失敗
			StartCoroutine( Start() );
		}
		
		public void NotBuyWing()
		{
			//課金をキャンセルした
			StartCoroutine( Start() );
		}
	}
}
