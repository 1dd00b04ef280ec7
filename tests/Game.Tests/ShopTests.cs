// Issue 7: the Shop scene and in-app billing (product list, item info, buying; the store stand-in answers unpaid).
using System.Linq;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Drives the Shop scene end to end against a local game server. Each test boots a fresh World,
	/// registers a user through OpenShop, then taps UI paths and checks labels, popups and
	/// server-side user state. The store completes a purchase only when
	/// MobaFramework.StorePaysForTests is set, so purchases take the cancelled path unless a test
	/// turns that flag on. The product catalog is reached statically through GameServer.Shop, so
	/// tests that change it restore it in a finally block; otherwise the change would reach later
	/// tests. PopupCount counts the children of the popup root, so zero means every dialog has been
	/// closed.
	/// </summary>
	public class ShopTests
	{
		/// <summary>
		/// Both constants end in '/' so child names can be appended directly; Dialog is the
		/// two-button popup nested under the popup root.
		/// </summary>
		const string Popups = "GamePopupUIRoot(Clone)/PopupRoot/", Dialog = Popups + "TwoButtonPopup(Clone)/";
		/// <summary>
		/// Crystals points at the Sell list inside the crystal tab, so Shown(Crystals) tells which
		/// of the two tabs is active.
		/// </summary>
		const string Wings = "Shop/TabRoot/Wings/", Crystals = "Shop/TabRoot/Crystals/Sell/";

		// The app booted, a user registered as TitleManager registers one (user_regist), then the Shop scene loaded.
		static DataManager OpenShop(World w, string tab = null)
		{
			// Boots from scene index 0 and gives start-up half a second of frames before
			// registering.
			Application.LoadLevel(0);
			Player.Run(0.5f);
			// Runs the registration call as a coroutine on a throwaway object; the one second of
			// frames covers the server round trip, and isRegisted must be true before the Shop
			// scene is loaded.
			var api = new GameObject("Regist").AddComponent<APICallUserRegist>();
			api.StartCoroutine(api.Call());
			Player.Run(1f);
			Assert.True(api.isRegisted);
			DataManager dm = DataManager.GetDataManager();
			// The requested tab travels through nextSceneParam; the Shop scene removes the key
			// once it has read it.
			if (tab != null) dm.nextSceneParam[ShopManager.SHOP_TAB] = tab;
			// Five seconds lets the product list and item info load before the first assertion.
			w.Load("Shop", 5f);
			return dm;
		}

		/// <summary>
		/// Trims the trailing slash so Player.Find gets the root object itself; each open popup is
		/// one child of it.
		/// </summary>
		static int PopupCount() { return Player.Find(Popups.TrimEnd('/')).transform.childCount; }

		[Fact]
		public void OpeningListsWingSetsAndCrystalPacksWithStorePricesOnTwoTabs()
		{
			using (var w = new World())
			{
				OpenShop(w);
				Assert.Equal("NT$150.00\nNT$60.00", w.Label(Wings + "Item1/Price"));	// set1 with its linked set2's price
				Assert.True(World.Shown(Wings + "Item1/Slash") && World.Shown(Wings + "Item1/Icon/0"));
				// Items 2 to 4 show a single price each; Item1 alone shows two.
				Assert.Equal(new[] { "NT$300.00", "NT$590.00", "NT$2490.00" }, new[] { 2, 3, 4 }.Select(i => w.Label(Wings + "Item" + i + "/Price")));
				// Item4 uses icon slot 7, and with no Item5 exactly four wing products are listed;
				// the crystal list stays hidden until its tab is chosen.
				Assert.True(World.Shown(Wings + "Item4/Icon/7") && !World.Shown(Wings + "Item5") && !World.Shown(Crystals));
				w.Tap("Shop/TabRoot/CrystalTab");
				Assert.False(World.Shown(Wings));
				// Crystal packs show single prices with no slash, and there are exactly three of
				// them.
				Assert.Equal(new[] { "NT$30.00", "NT$60.00", "NT$90.00" }, new[] { 1, 2, 3 }.Select(i => w.Label(Crystals + "Item" + i + "/Price")));
				Assert.True(!World.Shown(Crystals + "Item4") && !World.Shown(Crystals + "Item1/Slash"));
				w.Tap("Shop/TabRoot/WingTab");
				Assert.True(World.Shown(Wings) && !World.Shown(Crystals));
			}
		}

		[Fact]
		public void ACrystalPackLinkedToAnUnknownItemGivesTheErrorDialog()
		{
			// Links crystal pack 104 to an item id the server does not know, so fetching item info
			// fails while the Shop loads; finally clears the link again so later tests see the
			// normal catalog.
			GameServer.Product crystal = GameServer.Shop.ByItemId("104");
			crystal.LinkItemId = "999";
			try
			{
				using (var w = new World())
				{
					OpenShop(w);
					Assert.Equal("Item的情報取得失敗了\n將回到首頁畫面", w.Label(Dialog + "Mess"));
				}
			}
			finally { crystal.LinkItemId = null; }
		}

		[Fact]
		public void NothingToRestoreOpensTheShopOnTheAskedTabWithoutTapjoy()
		{
			using (var w = new World())
			{
				DataManager dm = OpenShop(w, ShopManager.SHOP_TAB_CRYSTAL);
				// The crystal tab opens directly, and the tab key is gone from nextSceneParam
				// after being read.
				Assert.True(World.Shown(Crystals + "Item1") && !World.Shown(Wings) && !dm.nextSceneParam.ContainsKey(ShopManager.SHOP_TAB));
				Assert.Equal(0, PopupCount());			// no restore dialog, no error
				Assert.True(World.Shown("Shop/Header/Back"));	// loading finished
				Assert.False(World.Shown("Shop/TabRoot/Crystals/Tapjoy"));	// no Tapjoy app id
				// With that button absent, the Sell list stays at its local origin.
				Assert.Equal(Vector3.zero, w.Find(Crystals.TrimEnd('/')).transform.localPosition);
			}
		}

		[Fact]
		public void EachExplainButtonShowsItsItem()
		{
			using (var w = new World())
			{
				OpenShop(w);
				// Each product row maps to one of eight icon slots (0 to 7) in the explain popup,
				// e.g. Wings Item3 to slot 3 and Crystals Item1 to slot 4.
				foreach (var (item, slot) in new[] { (Wings + "Item1", 0), (Wings + "Item2", 2), (Wings + "Item3", 3), (Wings + "Item4", 7),
					(Crystals + "Item1", 4), (Crystals + "Item2", 5), (Crystals + "Item3", 6) })
				{
					// Switches to the crystal tab once, at the first crystal item; later crystal
					// items find it already shown.
					if (item.StartsWith(Crystals) && !World.Shown(Crystals)) w.Tap("Shop/TabRoot/CrystalTab");
					w.Tap(item + "/Explain");
					string popup = Popups + "ShopItemExplainPopup(Clone)/";
					// Where yields every visible slot, so comparing with a one-element array
					// checks that exactly the expected slot is shown.
					Assert.Equal(new[] { slot }, Enumerable.Range(0, 8).Where(i => World.Shown(popup + "Item" + i)));
					w.Tap(popup + "OKButton");
					Assert.Equal(0, PopupCount());
				}
			}
		}

		[Fact]
		public void CancelledPurchaseShowsTheFailureAndChangesNothing()
		{
			using (var w = new World())
			{
				DataManager dm = OpenShop(w);
				for (int round = 0; round < 2; round++)	// buttons work again after the failure
				{
					// Three seconds cover the purchase check and the store's unpaid answer.
					w.Tap(Wings + "Item2", 3f);
					Assert.StartsWith("購入手續失敗", w.Label(Dialog + "Mess"));
					w.Tap(Dialog + "LeftButton", 2f);
					Assert.Equal(0, PopupCount());
				}
				MFRequest receipt = NetworkTests.Request("shop_purchase", "&product_id=" + GameServer.Shop.ByItemId("102").ProductId);	// a receipt the store never sent
				// The server refuses a receipt for a purchase that was never paid.
				Assert.Equal("4170", receipt.requestData.responseCode.ToString());
				var u = w.Server.State.Users.Single();
				// Neither the server's user nor the local limiter items gained wings or crystals
				// from the two attempts or the forged receipt.
				Assert.Equal((0, 0, 0, 0), (u.Stock, u.Crystal, dm.limiterItems.StockWingNum, dm.limiterItems.CrystalNum));
			}
		}

		[Fact]
		public void ItemNotForSaleGivesItsDialog()
		{
			using (var w = new World())
			{
				OpenShop(w);
				var set3 = GameServer.Shop.ByItemId("102");
				// finally puts Display back before the assertions run, so a failing assertion
				// still leaves product 102 on sale for later tests.
				set3.Display = 0;	// the server now answers 4171
				try { w.Tap(Wings + "Item2", 2f); }
				finally { set3.Display = 1; }
				Assert.Equal("此Item並無販賣", w.Label(Dialog + "Mess"));
				w.Tap(Dialog + "RightButton");
				// The explain button works again after the dialog closes, so the item buttons were
				// unlocked.
				w.Tap(Wings + "Item2/Explain");	// usable again
				Assert.True(World.Shown(Popups + "ShopItemExplainPopup(Clone)"));
			}
		}

		[Fact]
		public void PaidPurchaseIsDeliveredThroughMainStatus()
		{
			using (var w = new World())
			{
				DataManager dm = OpenShop(w);
				// Cleared so the assertion below sees only the payment reported for this purchase.
				Partytrack.LastPayment = null;
				// World's constructor resets this flag to false, so only this test gets a paying
				// store.
				MobaFramework.StorePaysForTests = true;
				w.Tap(Wings + "Item2", 3f);
				Assert.Contains("購入完畢", w.Label(Dialog + "Title"));
				// The report carries the product id, quantity, currency and price.
				Assert.Equal("google.jp.co.sundenshi.orepri.zh.set3 1 JPY 1000", Partytrack.LastPayment);
				w.Tap(Dialog + "LeftButton", 3f);
				Assert.Equal(0, PopupCount());
				// Delivery through main status adds 10 stock wings and 50 crystals for this set,
				// and the header label shows the new crystal count.
				Assert.Equal((10, 50), (dm.limiterItems.StockWingNum, dm.limiterItems.CrystalNum));
				Assert.Equal("50", w.Find("Shop/Header/Crystal/Num").GetComponent<UICustomFontLabel>().text);
			}
		}

		[Theory]
		[InlineData("Shop/Header/Back")]
		[InlineData("Shop/Return")]
		public void BackGoesToTopMenu(string button)
		{
			using (var w = new World())
			{
				DataManager dm = OpenShop(w);
				// Taps without running frames so the scene parameter can be checked before the
				// scene changes.
				UICamera.Tap(w.Find(button));
				Assert.Equal("Shop", dm.nextSceneParam["SceneFrom"]);
				Player.Run(2f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
			}
		}

		[Fact]
		public void NetworkErrorOnPurchaseCheckStopsTheIndicatorAndFreesTheButtons()
		{
			using (var w = new World())
			{
				OpenShop(w);
				// The server stops only after the Shop has loaded, so only the purchase check
				// meets the network error.
				w.Server.Stop();
				// Ten seconds allow the request to fail and the error dialog to appear.
				w.Tap(Wings + "Item2", 10f);
				Assert.StartsWith("發生了通信錯誤", w.Label(Dialog + "Mess"));	// DefaultErrorManager's dialog, the only popup
				Assert.Equal(1, PopupCount());
				// The explain popup still opens while the error dialog is up, showing that the
				// indicator stopped and the buttons were freed.
				w.Tap(Wings + "Item2/Explain");
				Assert.True(World.Shown(Popups + "ShopItemExplainPopup(Clone)"));
				// The error dialog's left button sends the game back to Splash.
				w.Tap(Dialog + "LeftButton", 3f);
				Assert.Equal("Splash", Application.loadedLevelName);
			}
		}
	}
}
