/*
 * Runs the in-app shop screen. It sorts the store's product list into a wing tab and a crystal
 * tab, fills fixed UI slots from them, and sends purchases through a ShopObject built from a
 * prefab. Start sets the opening tab, fades in, checks server status, builds the lists, then
 * slides the panel in and enables input. The tab, item and back handlers all check bButtonOK,
 * which is cleared while a purchase or confirmation is pending; the purchase callbacks refresh the
 * main status and set it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor {
	[RequireComponent(typeof(PaymentManager))]
	public class ShopManager : SceneBase {

		/// <summary>
		/// Key in nextSceneParam that chooses the opening tab. Only the value SHOP_TAB_CRYSTAL
		/// switches to crystals; any other value leaves the wing tab selected.
		/// </summary>
		public const string SHOP_TAB = "shop_tab";
		public const string SHOP_TAB_WING = "wing";
		public const string SHOP_TAB_CRYSTAL = "crystal";

		[SerializeField]
		int	tabDepth;
		[SerializeField]
		GameObject	backButton;
		[SerializeField]
		GameObject	TabRoot;
		[SerializeField]
		DisplayObjects	WingsObject;
		[SerializeField]
		DisplayObjects	CrystalsObject;
		[SerializeField]
		GameObject	tapjoyButton;
		[SerializeField]
		GameObject	crystalSell;

		ShopObject			shopObject	=	null;
		StoreData			BuyRequest;
		DataManager			dataManager;
		List<StoreData>	Wings	=	null;
		List<StoreData>	Crystals	=	null;
		/// <summary>
		/// Set only when item "100" is bought; nothing here sets it back to false, so every later
		/// successful purchase also rebuilds the shop list.
		/// </summary>
		bool oneTimeFlag_BuyOneTimeItem = false;
		/// <summary>
		/// Input gate: false until Start finishes the slide-in, and cleared while a purchase or the
		/// wing confirmation popup is open.
		/// </summary>
		bool		bButtonOK;

		#region alive
		protected override void OnAwake() {
			dataManager = DataManager.GetDataManager();

			// Parks the tab panel off to the side at x = 720 so that ObjectIn can slide it into
			// view at the end of Start.
			TabRoot.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
			backButton.SetActive(false);
		}

		IEnumerator Start() {
			// All slots start hidden; updateContents turns on only the slots that have a product.
			for (int iW00 = 0; iW00 < WingsObject.items.Length; iW00++) {
				WingsObject.items[iW00].SetActive(false);
			}
			for (int iW00 = 0; iW00 < CrystalsObject.items.Length; iW00++) {
				CrystalsObject.items[iW00].SetActive(false);
			}

			// Without Tapjoy, its button is hidden and the crystal sell block is moved to the
			// origin to take its place.
			if( !commonManager.isTapjoyInit() ){
				tapjoyButton.SetActive(false);
				crystalSell.transform.localPosition = Vector3.zero;
			}

			WingsObject.RootObject.SetActive(true);
			CrystalsObject.RootObject.SetActive(false);
			WingsObject.tab.depth = tabDepth + 1;
			CrystalsObject.tab.depth = tabDepth;
			if (dataManager.nextSceneParam.ContainsKey(SHOP_TAB)) {
				string	iW00 = dataManager.nextSceneParam[SHOP_TAB].ToString();
				// Removing the key applies the tab choice once, so a later visit to the shop opens
				// on the wing tab again.
				dataManager.nextSceneParam.Remove(SHOP_TAB);
				if (iW00 == SHOP_TAB_CRYSTAL) {
					CrystalsObject.RootObject.SetActive(true);
					WingsObject.RootObject.SetActive(false);
					WingsObject.tab.depth = tabDepth;
					CrystalsObject.tab.depth = tabDepth + 1;
				}
			}

			yield return StartCoroutine(FadeIn());

			// When this returns true, Start stops here and bButtonOK stays false, so the shop
			// buttons do nothing.
			if (NetworkPopup.ShowForceServerAccess()) {
				yield break;
			}

			Indicator.Show(30.0f);
			yield return StartCoroutine(CheckMainState());
			Indicator.Stop();

			Indicator.Show(30.0f);
			yield return StartCoroutine(updateContents());
			Indicator.Stop();

			backButton.SetActive(true);

			yield return StartCoroutine(EtcFunctions.ObjectIn(TabRoot));
			bButtonOK = true;
		}
		/// <summary>
		/// Calls the force-main-status API through a component added to this object. Start goes on
		/// to load the contents whatever response comes back.
		/// </summary>
		IEnumerator CheckMainState(){
			APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus>();
			yield return StartCoroutine(api.Call());
			
			if(api.responseType != APICallForceMainStatus.ResponseType.Registed){
				Indicator.Stop();
				yield break;
			}
		}

		/// <summary>
		/// With bReset, destroys the current ShopObject and clears both lists so that
		/// updateContents rebuilds them; otherwise an existing ShopObject is reused. A new
		/// ShopObject routes product-check errors to ErrorBack.
		/// </summary>
		void SetShopObject(bool bReset) {
			if (shopObject != null && bReset) {
				Destroy(shopObject.gameObject);
				shopObject = null;
				Wings = null;
				Crystals = null;
			}

			if (shopObject == null) {
				GameObject	obj	=	ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Payment/ShopObject", gameObject);
				shopObject		=	obj.GetComponent<ShopObject>();
				shopObject.SetCheckProductErrorReturnCallBack(ErrorBack);
			}
		}

		void Update(){
			// 何もしない
		}

		IEnumerator updateContents() {
			bool	bError = false;

			// ShopObjectがなければ作る。あれば再利用
			SetShopObject(false);

			StoreData	sd  =	null;

			// The product list can be read only after the ShopObject has finished checking
			// products.
			while (!shopObject.isCheckProductEnd()) {
				yield return null;
			}
			// Returns before Indicator.Show, so nothing needs stopping. The lists are rebuilt only
			// after SetShopObject(true) has cleared them.
			if (Wings != null && Crystals != null) {
				// すでに設定済み
				yield break;
			}

			DeviceConsole.Log("updateContents");
			Indicator.Show(30.0f);
			Wings = new List<StoreData>();
			Crystals = new List<StoreData>();
			int	iW00 = 0;
			int	iGoodsCount = 0;
			// Reads products by index from 0 until null. Example: wingNum 3 and crystalNum 10 goes
			// to Wings, wingNum 0 and crystalNum 50 goes to Crystals, and wingNum 5 with
			// crystalNum 0 goes to neither.
			while ((sd = shopObject.GetItemParameter(iW00++)) != null) {
				iGoodsCount++;
				if (sd.wingNum > 0 && sd.crystalNum > 0) {
					bool	bSetFlag = true;
					// Items "100" and "101" join the wing list only while display is above zero;
					// other wing products always join.
					if (sd.itemID.CompareTo("100") == 0 || sd.itemID.CompareTo("101") == 0) {
						// RESTORE_TOKEN_NORMAL と RESTORE_TOKEN_PREMIUM
						if (sd.display > 0) {
							bSetFlag = true;
						}
						else {
							bSetFlag = false;
						}
					}
					if( bSetFlag ){
						Wings.Add(sd);
					}
				} else if (sd.wingNum <= 0 && sd.crystalNum > 0) {
					Crystals.Add(sd);
				}
			}

			if (iGoodsCount <= 0) {
				Indicator.Stop();
			}

			// Products beyond the number of slots are not shown, and slots beyond the list count
			// are hidden. This keeps the fixed-index explain and buy buttons inside the list.
			for (iW00 = 0; iW00 < WingsObject.items.Length; iW00++) {
				if (iW00 < Wings.Count) {
					string	normalPrice	=	string.Empty;

					WingsObject.items[iW00].SetActive(true);
					// A linked product supplies the normal price shown beside this one. If the
					// linked ID is not in the store data, the whole load counts as failed.
					if (Wings[iW00].linkProductID != null && Wings[iW00].linkProductID.Length > 0) {
						StoreData	iW00s	=	shopObject.GetItemParameterByItemID(Wings[iW00].linkProductID);
						if (iW00s == null) {
							bError = true;
						} else {
							normalPrice = iW00s.price;
						}
					}
					bool	bMask;
					// A display value of zero or less shows the item masked.
					if (Wings[iW00].display > 0) {
						bMask = false;
					}
					else {
						bMask = true;
					}

					// The item ID string is parsed to an int and cast to Const.ITEM; a false
					// return from SetParameters counts as a load error.
					if (!WingsObject.shopItem[iW00].SetParameters((Const.ITEM)ObnedorTools.ToInt(Wings[iW00].itemID), Wings[iW00].price, normalPrice, bMask)) {
						bError = true;
					}
				}
				else {
					WingsObject.items[iW00].SetActive(false);
				}
			}
			for (iW00 = 0; iW00 < CrystalsObject.items.Length; iW00++) {
				if (iW00 < Crystals.Count) {
					string	normalPrice	=	string.Empty;
					CrystalsObject.items[iW00].SetActive(true);
					if (Crystals[iW00].linkProductID != null && Crystals[iW00].linkProductID.Length > 0) {
						StoreData	iW00s	=	shopObject.GetItemParameterByItemID(Crystals[iW00].linkProductID);
						if (iW00s == null) {
							bError = true;
						} else {
							normalPrice = iW00s.price;
						}
					}
					bool	bMask;
					if (Crystals[iW00].display > 0) {
						bMask = false;
					}
					else {
						bMask = true;
					}
					if (!CrystalsObject.shopItem[iW00].SetParameters((Const.ITEM)ObnedorTools.ToInt(Crystals[iW00].itemID), Crystals[iW00].price, normalPrice, bMask)) {
						bError = true;
					}
				}
				else {
					CrystalsObject.items[iW00].SetActive(false);
				}
			}

			Indicator.Stop();
			// On any error both tabs are hidden and the only way on is the popup's OK button,
			// which returns to TopMenu.
			if (bError) {
				WingsObject.RootObject.SetActive(false);
				CrystalsObject.RootObject.SetActive(false);
				var	TW	=	TwoButtonPopup.Create ();
				TW.SetTexts ("錯誤", "Item的情報取得失敗了\n將回到首頁畫面");
				TW.SetButtonRight ("OK", () => {
					SceneChange("TopMenu", FadeType.Now_Now);
				});
			}
		}

		public void WingTab() {
			if (!dataManager.canDoAfterTouch()) {
				return;
			}
			if (!bButtonOK) {
				return;
			}
			WingsObject.RootObject.SetActive(true);
			CrystalsObject.RootObject.SetActive(false);
			WingsObject.tab.depth = tabDepth + 1;
			CrystalsObject.tab.depth = tabDepth;
		}

		public void CrystalTab() {
			if (!dataManager.canDoAfterTouch()) {
				return;
			}
			if (!bButtonOK) {
				return;
			}
			CrystalsObject.RootObject.SetActive(true);
			WingsObject.RootObject.SetActive(false);
			WingsObject.tab.depth = tabDepth;
			CrystalsObject.tab.depth = tabDepth + 1;
		}

		/// <summary>
		/// Slot buttons map to list indices 0 to 4. A slot is active only when its index is below
		/// the list count.
		/// </summary>
		public void WingItemExplain1() {
			ItemExplain(Wings[0].itemID);
		}

		public void WingItemExplain2() {
			ItemExplain(Wings[1].itemID);
		}

		public void WingItemExplain3() {
			ItemExplain(Wings[2].itemID);
		}

		public void WingItemExplain4() {
			ItemExplain(Wings[3].itemID);
		}

		public void WingItemExplain5() {
			ItemExplain(Wings[4].itemID);
		}

		public void CrystalItemExplain1() {
			ItemExplain(Crystals[0].itemID);
		}

		public void CrystalItemExplain2() {
			ItemExplain(Crystals[1].itemID);
		}

		public void CrystalItemExplain3() {
			ItemExplain(Crystals[2].itemID);
		}

		public void CrystalItemExplain4() {
			ItemExplain(Crystals[3].itemID);
		}

		public void CrystalItemExplain5() {
			ItemExplain(Crystals[4].itemID);
		}

		/// <summary>
		/// Does nothing while touch is blocked, a purchase is running, or input is gated; otherwise
		/// opens the explain popup for that item ID.
		/// </summary>
		void ItemExplain(string iID) {
			if (!dataManager.canDoAfterTouch()) {
				return;
			}
			if (shopObject.isBuyItemStarted()) {
				return;
			}
			if (!bButtonOK) {
				return;
			}
			GameObject	iW00	=	ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ShopItemExplainPopup", commonManager.popupRoot);
			ShopItemExplainPopup	iW01	=	iW00.GetComponent<ShopItemExplainPopup>();
			iW01.SetItemID(iID);
		}

		public void WingItem1() {
			AskBuyWingsRealy(0);
		}

		public void WingItem2() {
			AskBuyWingsRealy(1);
		}

		public void WingItem3() {
			AskBuyWingsRealy(2);
		}

		public void WingItem4() {
			AskBuyWingsRealy(3);
		}

		public void WingItem5() {
			AskBuyWingsRealy(4);
		}

		/// <summary>
		/// Clears bButtonOK before deciding, so other buttons stay inert while the confirmation
		/// popup is open. If canBuyWings rejects the amount, a warning popup offers cancel (which
		/// re-enables input) or buy anyway.
		/// </summary>
		void AskBuyWingsRealy(int iID) {
			if (!dataManager.canDoAfterTouch()) {
				return;
			}
			if (shopObject.isBuyItemStarted()) {
				return;
			}
			if (!bButtonOK) {
				return;
			}
			bButtonOK = false;

			int	iW01	=	0;
			iW01 = Wings[iID].wingNum;

			if (dataManager.canBuyWings(iW01)) {
				OnWingItem(iID);
				return;
			}
			else {
				var	iW00	=	TwoButtonPopup.Create ();
				iW00.SetTexts ("注意", "因已到故事終盤，\n這次購入的金羽毛\n可能會多出。\n\n請注意!");
				iW00.SetButtonRight ("取消", () => {
					bButtonOK = true;
				});
				iW00.SetButtonLeft ("購入", () => {
					OnWingItem(iID);
				});
			}
		}

		/// <summary>
		/// Has no gate checks of its own and relies on AskBuyWingsRealy. BuyRequest records the
		/// item so the success callback can see which product was bought.
		/// </summary>
		void OnWingItem(int	iID) {
			string	iW00	=	string.Empty;
			TextVRAM.addText("OnWingItem" + iID);
			TextVRAM.addText(Wings[iID].productID);
			BuyRequest = Wings[iID];

			// Builds the thank-you text as before⇒after counts. Example: 2 stocked wings plus a
			// wingNum of 5 reads 2⇒7, and 10 crystals plus 30 reads 10⇒40. The [n] and [a] markers
			// are then swapped for colour tags.
			iW00 = string.Format("[n]感謝購入\n金羽毛：{0}⇒[a]{1}\n[n]藍寶石：{2}⇒[a]{3}", dataManager.limiterItems.StockWingNum, dataManager.limiterItems.StockWingNum + Wings[iID].wingNum, dataManager.limiterItems.CrystalNum, dataManager.limiterItems.CrystalNum + Wings[iID].crystalNum);
			iW00 = iW00.Replace("[n]", "[321400]");
			// 空色
			iW00 = iW00.Replace ("[a]", "[0000ff]");

			shopObject.BuyItem(Wings[iID].productID, OnBuySuccess, OnBuyError, iW00);
		}

		public void CrystalItem1() {
			OnCrystalItem(0);
		}

		public void CrystalItem2() {
			OnCrystalItem(1);
		}

		public void CrystalItem3() {
			OnCrystalItem(2);
		}

		public void CrystalItem4() {
			OnCrystalItem(3);
		}

		public void CrystalItem5() {
			OnCrystalItem(4);
		}

		/// <summary>
		/// Unlike wings, a crystal purchase starts at once with no confirmation popup.
		/// </summary>
		void OnCrystalItem(int	iID) {
			if (!dataManager.canDoAfterTouch()) {
				return;
			}
			if (shopObject.isBuyItemStarted()) {
				return;
			}
			if (!bButtonOK) {
				return;
			}
			bButtonOK = false;

			string	iW00	=	string.Empty;
			TextVRAM.addText("OnCrystalItem" + iID);
			TextVRAM.addText(Crystals[iID].productID);
			BuyRequest = Crystals[iID];

			iW00 = string.Format("[n]感謝購入\n藍寶石：{0}⇒[a]{1}", dataManager.limiterItems.CrystalNum, dataManager.limiterItems.CrystalNum + Crystals[iID].crystalNum);
			iW00 = iW00.Replace("[n]", "[321400]");
			// 空色
			iW00 = iW00.Replace ("[a]", "[0000ff]");

			shopObject.BuyItem(Crystals[iID].productID, OnBuySuccess, OnBuyError, iW00);
		}

		/// <summary>
		/// Registered on the ShopObject as its product-check error callback; sends the player back
		/// to Splash.
		/// </summary>
		public void ErrorBack() {
			SceneChange("Splash", FadeType.Now_Now);
		}

		public IEnumerator Back() {
			if (!dataManager.canDoAfterTouch()) {
				yield break;
			}
			if (!bButtonOK) {
				yield break;
			}
			// Records that the player came from the shop before moving to TopMenu; Return does the
			// same.
			dataManager.nextSceneParam["SceneFrom"] = "Shop";

			SceneChange("TopMenu", FadeType.Now_Now);
		}

		public IEnumerator Return() {
			if (!dataManager.canDoAfterTouch()) {
				yield break;
			}
			if (!bButtonOK) {
				yield break;
			}
			dataManager.nextSceneParam["SceneFrom"] = "Shop";

			SceneChange("TopMenu", FadeType.Now_Now);
			yield break;
		}

		public void Option() {
		}

		#endregion

		#region Callback
		public void OnBuySuccess() {
			StartCoroutine(MainStatusOnBuySuccess());
		}
		/// <summary>
		/// Refreshes the main status after a purchase. Once item "100" has been bought, it also
		/// rebuilds the ShopObject and both lists so the slots match the new store data. Input is
		/// re-enabled only after all of this.
		/// </summary>
		IEnumerator MainStatusOnBuySuccess() {
			Indicator.Show(30.0f);
			if (BuyRequest.itemID.CompareTo("100") == 0) {
				// RESTORE_TOKEN_NORMAL 万能の小箱
				oneTimeFlag_BuyOneTimeItem = true;
			}

			DeviceConsole.Log("APICallMainStatus");
			APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
			yield return StartCoroutine(api.Call());
			DeviceConsole.Log("SetShopObject");
			if (oneTimeFlag_BuyOneTimeItem) {
				SetShopObject(true);
				// 商品一覧を読み直して
				DeviceConsole.Log("updateContents");
				yield return StartCoroutine(updateContents());
				DeviceConsole.Log("updateContents finished");
			}
			Indicator.Stop();
			bButtonOK = true;
		}

		public void OnBuyError() {
			StartCoroutine(MainStatusOnBuyError());
		}
		/// <summary>
		/// On a failed purchase, refreshes the main status and re-enables input without rebuilding
		/// the list.
		/// </summary>
		IEnumerator MainStatusOnBuyError() {
			Indicator.Show(30.0f);
			APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
			yield return StartCoroutine(api.Call());
			Indicator.Stop();
			bButtonOK = true;
		}

		void OnDestroy() {
			// Writes the save data whenever the shop scene is torn down.
			dataManager.WriteSaveData();
		}

		public void Dummy() {
			DeviceConsole.Log("OnOK -> Dummy");
		}
		#endregion
		public void Tapjoy() {
			if( commonManager.isTapjoyInit() ){
				commonManager.TapjoyShowOffers(null);
			}
		}
		public void aboutTapjoy() {
			if( commonManager.isTapjoyInit() ){
				GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/AboutTapjoyPopup",commonManager.popupRoot);
			}
		}

		[System.Serializable]
		public class DisplayObjects {
			public GameObject RootObject;
			public UISprite tab;
			public GameObject[] items;
			public ShopItem[] shopItem;
		}
	}
}
