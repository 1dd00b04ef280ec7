/*
 * Handles Android in-app purchases through the MobaFramework plugin. It restores pending
 * purchases, fetches the store's product list, merges that list with the game server's shop_list
 * into itemList, and starts payments. The plugin is given this GameObject or its name, and results
 * come back through the public callback methods, each of which updates the shared state and
 * appends to or replaces actionMessage. CheckProduct is a coroutine that polls state every frame
 * while it waits for those callbacks, so a callback must eventually move state off Restoreing and
 * then off Initializing for it to continue. Terminal failures raise Error or ErrorForce, and a
 * completed purchase raises ShowMessage, so the UI can then display actionMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;

namespace Obnedor{

	/// <summary>
	/// The component implements the plugin callback interfaces for product requests, payments,
	/// billing start, consumption, restore and restore count. Most callbacks exist in both a
	/// PascalCase and a camelCase spelling, and each spelling is handled by its own method.
	/// </summary>
	public class PaymentManager : MonoBehaviour , IAndroidProductRequestCallback , IAndroidPaymentProductCallback , IAndroidStartBillingCallback , IAndroidConsumeCallback , IAndroidRestoreCallback , IAndroidRestoreNumCallback{
		
		/// <summary>
		/// Filled by CheckProduct only with server entries whose store product info was found and
		/// valid. GetItemParameter searches it when reporting payment amounts.
		/// </summary>
		public List<StoreData> itemList{ get; private set; }
		/// <summary>
		/// Becomes true only when the product request finishes, in OnProductRequestFinished or
		/// setDummyData. GetProductInfo returns null until then.
		/// </summary>
		public bool isCheckProductList{ get; private set; }
		/// <summary>
		/// CheckProduct sets this on every exit after the restore wait, whether it succeeds or
		/// fails, so callers can poll it and then read state and itemList.
		/// </summary>
		public bool isCreateItemList{ get; private set; }
		
		/// <summary>
		/// Stored by PaymentProduct so that OnPaymentTransactionPurchasedPostRequest can look up
		/// the item's JPY value for the payment event.
		/// </summary>
		private string productID;
		/// <summary>
		/// Replaced with the id array decoded in OnProductRequestSuccess, or with the fixed ids in
		/// setDummyData.
		/// </summary>
		private List<string> productIDList = new List<string>();


		/// <summary>
		/// The setter is private, so only the callbacks and coroutines in this class move the state
		/// machine. It writes only when the value differs.
		/// </summary>
		public State state{get{return _state;} private set{if(value != _state){_state = value;}}}
		private State _state = State.NotInitialized;
		/// <summary>
		/// Raised after purchase or restore failures, once actionMessage has been set to
		/// user-facing text. Both delegates are null-checked before every call.
		/// </summary>
		public System.Action Error;
		/// <summary>
		/// Raised for plugin exception callbacks, with actionMessage mapped by
		/// GetErrormessageByExceptionmessage.
		/// </summary>
		public System.Action ErrorForce;
		public System.Action ShowMessage;
		/// <summary>
		/// Holds the plugin messages, each followed by a newline through addMessage, until a
		/// terminal callback overwrites it with fixed text. It is cleared at the start of
		/// CheckProduct, PaymentProduct and Restore_StoreKit.
		/// </summary>
		public string actionMessage{get;private set;}

		/// <summary>
		/// CheckProduct waits while the state is Restoreing or Initializing, and it merges the shop
		/// list only from Initialized. Payment and restore-count callbacks set the later values for
		/// callers to inspect.
		/// </summary>
		public enum State :int {
			NotInitialized = 0,					//准备

			Restoreing = 1,						//恢复启动

			Restored = 2,						//恢复

			RestoreFailed = 3,					//恢复失败


			Initializing = 4,					//准备处理

			Initialized = 5,					//初始化完成

			FailedInitialize = 6,				//初始化失败

			FailedInitializeInvalid = 7,		//初始化失败(无效商品)

			FailedInitializeNotGetList = 8,		//初始化失败(无法从服务器获得数据)


			PaymentStart = 9,					//购入开始

			CannotMakePayment = 10,				//无法购入

			PaymentTransactionPurchasedRequestFailed = 11,	//购入手续异常

			PaymentTransactionCancel = 12,		//购入取消

			PaymentTransactionPurchasedPostRequest = 13,	//购入成功

			PaymentTransactionStateFailed = 14,				//购入失败

			BillingItemAlreadyOwnerd = 15,		//购入失败(无效商品)


			GettingRestoreNum = 16,				//恢复获取默认金额

			GetRestoreNumError = 17,			//获取失败

			GetRestoreNumSuccess = 18,			//成功

			RestoreTransactionFailed = 19,		//恢复失败
		}


 		void Awake(){
			// CheckProduct and setDummyData add to itemList without creating it, so Awake must run
			// before either of them.
			itemList = new List<StoreData>();
			isCheckProductList = false;
			isCreateItemList = false;
		}

		//获取所有商品信息（可以购入、重新购入的东西，基本上就是数量限定的东西
		/// <summary>
		/// 获取PCProduct。
		/// </summary>
		public IEnumerator CheckProduct(){
			DeviceConsole.Log(@"-OZ-:PaymentManager CheckProduct");
			string moba_keyword = @"---useitem---";
			moba_keyword = @"googleplay";

			// Yields one frame before starting the restore.
			yield return null;
			actionMessage = string.Empty;
			// Restore sets the state to Restoreing before calling the plugin. The loop below
			// therefore waits until any restore callback moves the state elsewhere, usually to
			// Restored or RestoreFailed.
			Restore();
			DeviceConsole.Log(@"-OZ-:MobaFramework.RestorePayments Waiting...");
			yield return null;
			while(state == State.Restoreing){yield return null;}
			DeviceConsole.Log(@"-OZ-:MobaFramework.RestorePayments Waiting out");

			//未进行初始化、初始化中
			if(!isCheckProductList && state != State.Initializing){
				actionMessage = string.Empty;
				state = State.Initializing;
				//取得商品清单
				DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList useItem");
				// A false return means the request was never started, so the state fails
				// immediately. On true, OnProductRequestFinished sets Initialized, and
				// OnProductRequestFailed or OnProductRequestResponceNull set FailedInitialize.
				// Either result ends the wait below.
				if(MobaFramework.GetProductList(moba_keyword , gameObject)){
					DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList Waiting...");
					//享受过程
					while(state == State.Initializing){
						yield return null;
					}
				}else{
					DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList failed");
					state = State.FailedInitialize;
				}
			}

			DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList finished");
			// Any state other than Initialized ends the coroutine without contacting the server.
			// The state is left in place for callers to read.
			if(state != State.Initialized){
				DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList state != State.Initialized");
				isCreateItemList = true;
				yield break;
			}
			DeviceConsole.Log(@"-OZ-:MobaFramework.GetProductList state is State.Initialized");

			//获取商店列表
			DeviceConsole.Log(@"-OZ-:shop_list get");
			// The request component is attached to this GameObject. Its StartRequest coroutine is
			// awaited, so requestData is filled in by the next line.
			MFRequest req = MFRequest.AttachRequest(gameObject);
			yield return StartCoroutine( req.StartRequest("shop_list",string.Empty , MFRequest.ConnectionMode.Normal) );
			DeviceConsole.Log(@"-OZ-:shop_list got");

			//获取所有信息表，回去之后将它的名单进行转换。
			if(req.requestData.errorType == MFRequestErrorType.Non){
				DeviceConsole.Log(@"-OZ-:shop_list change to Dictionary");
				// The keys of the converted dictionary are ignored; each value is expected to be
				// one shop entry as a string-keyed dictionary.
				var list = req.requestData.data.ToSimpleDictionary();
				DeviceConsole.Log(@"-OZ-:shop_list changed complete");
				//将所有odata转换为StoreData，并将price rewrite进去。
				foreach(var dic in list.Values){
					DeviceConsole.Log(@"-OZ-:shop_list changed to list");
					StoreData d = new StoreData(dic as Dictionary<string,object>);
					DeviceConsole.Log(@"-OZ-:GetProductInfo " + addMessage(d.productID));
					// A product that the store does not report is skipped with a log line, not
					// treated as a failure. For example, with three server entries and two known
					// to the store, itemList grows by two.
					FWProductInfo fwpi = GetProductInfo(d.productID);
					if(fwpi != null){
						DeviceConsole.Log(@"-OZ-:GetProductInfo " + addMessage(d.productID) + " get !!");
						// The store's price information is applied before validity is checked. One
						// invalid product aborts the whole merge with FailedInitializeInvalid, and
						// the entries added before it stay in itemList.
						d.OverridePrice(fwpi);
						if(!d.productValid){
							DeviceConsole.Log(@"-OZ-:GetProductInfo !d.productValid");
							state = State.FailedInitializeInvalid;
							isCreateItemList = true;
							yield break;
						}else{
							itemList.Add(d);
						}
					}else{
						DeviceConsole.Log(@"-OZ-:GetProductInfo is null");
					}
				}

				DeviceConsole.Log(@"-OZ-:shop_list converted ");
				isCreateItemList = true;
			}else{
				DeviceConsole.Log(@"-OZ-:shop_list initialize failed. not get list");
				state = State.FailedInitializeNotGetList;
				isCreateItemList = true;
				yield break;
			}
		}
		/*
		 *	ダミーデータをセット
		 */
		void setDummyData(){

			// Builds nine fixed StoreData entries from literal dictionaries and marks the list as
			// loaded without contacting the store or the server. The short ids set first are
			// replaced by the full ids just below.
			string a = "set1";
			string b = "set2";
			string c = "set3";
			string d = "set4";
			string e = "one";
			string g = "crystal01";
			string h = "crystal02";
			string i = "crystal03";
			string n = "set5";
		
			a = "google.jp.co.sundenshi.orepri.zh.set1";
			b = "google.jp.co.sundenshi.orepri.zh.set2";
			c = "google.jp.co.sundenshi.orepri.zh.set3";
			d = "google.jp.co.sundenshi.orepri.zh.set4";
			e = "google.jp.co.sundenshi.orepri.zh.one";
			g = "google.jp.co.sundenshi.orepri.zh.crystal01";
			h = "google.jp.co.sundenshi.orepri.zh.crystal02";
			i = "google.jp.co.sundenshi.orepri.zh.crystal03";
			n = "google.jp.co.sundenshi.orepri.zh.set5";

			// Receives the same nine ids in the order the entries are built below.
			productIDList = new List<string>();
			productIDList.Add(a);
			productIDList.Add(b);
			productIDList.Add(c);
			productIDList.Add(d);
			productIDList.Add(e);
			productIDList.Add(g);
			productIDList.Add(h);
			productIDList.Add(i);
			productIDList.Add(n);

			// Each entry uses the keys that StoreData reads: item_id, product_id, title,
			// description, price, display, wingnum, crystalnum and JPY. JPY is the amount later
			// sent in the payment event.
			Dictionary<string, object> _d = new Dictionary<string, object>();
			
			//使わないともったいない
			//金の羽根おためし5枚セット（＋クリスタル10コ）
			//NT$60.00
			_d["item_id"] = "100";
			_d["product_id"] = a;
			_d["title"] = "使わないともったいない";
			_d["description"] = "金の羽根おためし5枚セット（＋クリスタル10コ）";
			_d["price"] = "NT$60.00";
			_d["display"] = "1";
			// Only this first entry carries link_item_id.
			_d["link_item_id"] = "101";
			_d["wingnum"] = "5";
			_d["crystalnum"] = "10";
			_d["JPY"] = "200";
			StoreData st = new StoreData(_d);
			itemList.Add(st);

			//set2
			//ちょっとずつ歩こう
			//金の羽根5枚セット（＋クリスタル10コ）
			//NT$150.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "101";
			_d["product_id"] = b;
			_d["title"] = "ちょっとずつ歩こう";
			_d["description"] = "金の羽根5枚セット（＋クリスタル10コ）";
			_d["price"] = "NT$150.00";
			_d["display"] = "0";
			_d["wingnum"] = "5";
			_d["crystalnum"] = "10";
			_d["JPY"] = "500";
			st = new StoreData(_d);
			itemList.Add(st);

			//set3
			//使わないともったいない２
			//金の羽根10枚セット（＋クリスタル50コ）
			//NT$300.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "102";
			_d["product_id"] = c;
			_d["title"] = "使わないともったいない";
			_d["description"] = "金の羽根10枚セット（＋クリスタル50コ）";
			_d["price"] = "NT$300.00";
			_d["display"] = "1";
			_d["wingnum"] = "10";
			_d["crystalnum"] = "50";
			_d["JPY"] = "1000";
			st = new StoreData(_d);
			itemList.Add(st);

			//set4
			//どーんといきます
			//金の羽根20枚セット（＋クリスタル150コ）
			//NT$590.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "103";
			_d["product_id"] = d;
			_d["title"] = "どーんといきます";
			_d["description"] = "金の羽根20枚セット（＋クリスタル150コ）";
			_d["price"] = "NT$590.00";
			_d["display"] = "1";
			_d["wingnum"] = "20";
			_d["crystalnum"] = "150";
			_d["JPY"] = "2000";
			st = new StoreData(_d);
			itemList.Add(st);

			//one
			//どうしても１枚だけ
			//金の羽根１枚のみ
			//NT$30.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "107";
			_d["product_id"] = e;
			_d["title"] = "どうしても１枚だけ";
			_d["description"] = "金の羽根１枚のみ";
			_d["price"] = "NT$30.00";
			_d["display"] = "1";
			_d["wingnum"] = "1";
			_d["crystalnum"] = "0";
			_d["JPY"] = "100";
			st = new StoreData(_d);
			itemList.Add(st);

			//crystal01
			//クリスタル100コ
			//クリスタル100コ
			//NT$30.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "104";
			_d["product_id"] = g;
			_d["title"] = "クリスタル100コ";
			_d["description"] = "クリスタル100コ";
			_d["price"] = "NT$30.00";
			_d["display"] = "1";
			_d["wingnum"] = "0";
			_d["crystalnum"] = "100";
			_d["JPY"] = "100";
			st = new StoreData(_d);
			itemList.Add(st);


			//crystal02
			//クリスタル200コ
			//クリスタル200コ
			//NT$60.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "105";
			_d["product_id"] = h;
			_d["title"] = "クリスタル200コ";
			_d["description"] = "クリスタル200コ";
			_d["price"] = "NT$60.00";
			_d["display"] = "1";
			_d["wingnum"] = "0";
			_d["crystalnum"] = "200";
			_d["JPY"] = "200";
			st = new StoreData(_d);
			itemList.Add(st);

			//crystal03
			//クリスタル320コ
			//クリスタル320コ
			//NT$90.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "106";
			_d["product_id"] = i;
			_d["title"] = "クリスタル320コ";
			_d["description"] = "クリスタル320コ";
			_d["price"] = "NT$90.00";
			_d["display"] = "1";
			_d["wingnum"] = "0";
			_d["crystalnum"] = "320";
			_d["JPY"] = "300";
			st = new StoreData(_d);
			itemList.Add(st);

			//set5
			//優惠套餐
			//可一次閱讀到底的特惠商品。
			//NT$2490.00
			_d = new Dictionary<string, object>();
			_d["item_id"] = "108";
			_d["product_id"] = n;
			_d["title"] = "優惠套餐";
			_d["description"] = "可一次閱讀到底的特惠商品。";
			_d["price"] ="NT$2490.00";
			_d["display"] = "1";
			_d["wingnum"] = "140";
			_d["crystalnum"] = "3000";
			_d["JPY"] = "8400";
			st = new StoreData(_d);
			itemList.Add(st);
		
			//完了
			isCheckProductList = true;
			isCreateItemList = true;
			state = State.Initialized;
		}
		/// <summary>
		/// 根据商品获取的ID取得商品信息。
		/// </summary>
		public FWProductInfo GetProductInfo(string product_id){
			// Returns null before the product list has finished loading or for a null or empty id.
			// Otherwise it returns whatever MobaFramework.GetProductInfo gives, and logs each
			// field through nullCheckString, so empty fields print as "null".
			DeviceConsole.Log(@"-OZ-:GetProductInfo " + nullCheckString(product_id));
			if(!isCheckProductList){
				DeviceConsole.Log(@"-OZ-:!isCheckProductList");
				return null ;
			}

			if(string.IsNullOrEmpty(product_id)){
				DeviceConsole.Log(@"-OZ-:string.IsNullOrEmpty(product_id)");
				return null;
			}

			FWProductInfo info = MobaFramework.GetProductInfo(product_id);
			if(info != null){
				DeviceConsole.Log(@"-OZ-:productId:" + nullCheckString(info.productId));
				DeviceConsole.Log(@"-OZ-:price:" + nullCheckString(info.price));
				DeviceConsole.Log(@"-OZ-:priceLocale:" + nullCheckString(info.priceLocale));
				DeviceConsole.Log(@"-OZ-:title:" + nullCheckString(info.title));
				DeviceConsole.Log(@"-OZ-:description:" + nullCheckString(info.description));
			}else{
				DeviceConsole.Log(@"-OZ-:GetProductInfo is null");
			}
			return info;
		}

		void EditorCallGetProdictList(){
			// Setting Initialized directly ends CheckProduct's wait with no store reply.
			// isCheckProductList stays false, so GetProductInfo still returns null for every id.
			state = State.Initialized;
		}

		/// 以下回调代码
		//----------------------------  启动回调  -----------------------------
		//启动成功
		public void OnProductRequestSuccess(string message){
			// A null or empty message leaves productIDList unchanged.
			DeviceConsole.Log(@"-OZ-:OnProductRequestSuccess : " + nullCheckString(message));
			if(!string.IsNullOrEmpty(message)){
				actionMessage += addMessage(message);
				// The message is expected to be a JSON array of strings: for example, ["a","b"]
				// gives a list of two ids. A non-array result leaves retObj null, and Cast then
				// throws ArgumentNullException. A non-string element makes the list construction
				// throw InvalidCastException.
				List<object> retObj = MiniJSON.Json.Deserialize(message) as List<object>;
				productIDList = new List<string>(retObj.Cast<string>());
			}
		}
		//获取商品信息失败
		public void OnProductRequestFailed(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnProductRequestFailed : " + nullCheckString(message));
			// FailedInitialize ends CheckProduct's wait at Initializing.
			state = State.FailedInitialize;
		}
		//无法获取无效商品信息
		public void OnProductRequestInvalid(string message){
			// This callback only records the message. The state is unchanged, so CheckProduct
			// keeps waiting for another callback.
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnProductRequestInvalid : " + nullCheckString(message));
		}
		//获取的商品回复为空
		public void OnProductRequestResponceNull(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"OnProductRequestResponceNull : " + nullCheckString(message));
			// Like a failed request, an empty response ends CheckProduct's wait with
			// FailedInitialize.
			state = State.FailedInitialize;
		}
		//无法识别获取的信息
		public void OnProductRequestNotId(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnProductRequestNotId : " + nullCheckString(message));
		}
		//获取商品信息正常终了。
		public void OnProductRequestFinished(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnProductRequestFinished : " + nullCheckString(message));
			// Sets both values that CheckProduct and GetProductInfo check to treat the list as
			// loaded.
			state = State.Initialized;
			isCheckProductList = true;
		}
		//获取失败（无法识别
		public void onProductRequestNotId(string message){OnProductRequestSuccess(message);}
		//获取商品信息失败
		public void onProductRequestInvalid(string message){OnProductRequestInvalid(message);}
		//有效商品信息获取成功
		public void onProductRequestInfo(string message){OnProductRequestSuccess(message);OnProductRequestFinished(message);}
		//失败商品信息获取失败
		public void onProductRequestException(string message){
			// Replaces actionMessage with mapped text and raises ErrorForce. The state is left
			// unchanged.
			DeviceConsole.Log(@"-OZ-:onProductRequestException : " + nullCheckString(message));
			actionMessage =  GetErrormessageByExceptionmessage(message);
			if(ErrorForce != null){ErrorForce();}
		}
		//----------------------------  购买回调  -----------------------------
		//发起购入手续
		public IEnumerator PaymentProduct(string pid){
			DeviceConsole.Log(@"-OZ-:PaymentProduct");
			// Marks the purchase as started and remembers the id before calling the plugin,
			// because the success callback reads productID.
			state = State.PaymentStart;
			productID = pid;
			actionMessage = string.Empty;
			// GetProductInfo returns null when the list is not loaded or the id is empty, and that
			// value is passed straight to the plugin. A false return shows the "not sold" text and
			// raises Error.
			if(!MobaFramework.PaymentProduct(
				GetProductInfo(pid)
				,gameObject)){
				DeviceConsole.Log(@"-OZ-:MobaFramework.PaymentProduct error");
				actionMessage += "此Item並無販賣";
				if(Error != null){Error();}
				yield break;
			}
			// On success the coroutine ends after one frame; the outcome arrives later through the
			// payment callbacks.
			yield return null;
		}
		//无法购入
		public void OnCannotMakePayment(string message){
			// The plugin message is kept, and a fixed failure line is appended after it before
			// Error is raised.
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnCannotMakePayment");
			state = State.CannotMakePayment;
			actionMessage += "無法完成購入手續";
			if(Error != null){Error();}
		}
		//购入手续异常终了
		public void OnPaymentTransactionPurchasedRequestFailed(string message){
			state = State.PaymentTransactionPurchasedRequestFailed;
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionPurchasedRequestFailed : " + nullCheckString(message));
			//購入要求に失敗しました。 - 购入要求失败
			actionMessage = "雖然購入已正常完成、\n但商品可能未正常交付\n請在確認通信狀態後、\n移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		//购入手续取消
		public void OnPaymentTransactionCancel(string message){
			state = State.PaymentTransactionCancel;
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionCancel : " + nullCheckString(message));
			// A cancellation is reported with the same failure text regardless of the plugin
			// message.
			actionMessage = "購入手續失敗\n\n如果有無法購入道具的情況，請重啓機子。";
			if(Error != null){Error();}
		}
		//购入准备手续
		public void OnPaymentTransactionPurchasedPrepareRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionPurchasedPrepareRequest : " + nullCheckString(message));
		}
		//成功购买请求完成
		public void OnPaymentTransactionPurchasedPostRequest(string message){
			state = State.PaymentTransactionPurchasedPostRequest;
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionPurchasedPostRequest : " + nullCheckString(message));
			//Partytrackの支払いイベント送信を行う
			if(!string.IsNullOrEmpty(productID)){
				StoreData pitem = GetItemParameter(productID);
				if(pitem != null){
					if(pitem.JPY > 0 ){
						Partytrack.sendPayment(productID , 1 , "JPY" , pitem.JPY);
					}
				}
			}
			
			
			
			// The success text replaces the accumulated messages before ShowMessage is raised.
			actionMessage = "購入手續完畢";
			if(ShowMessage != null){ShowMessage();}
		}
		//收据取得失败
		public void OnPaymentTransactionStateFailed(string message){
			state = State.PaymentTransactionStateFailed;
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionStateFailed : " + nullCheckString(message));
			// Because addActionMessage adds nothing, the user sees only the fixed failure text.
			actionMessage = "購入手續失敗" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		//购买过程
		public void OnPaymentTransactionPurchasing(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnPaymentTransactionPurchasing : " + nullCheckString(message));
		}
		//购买要求失败(网络问题等)
		public void onPaymentTransactionPurchasedRequestFailed(string message){OnPaymentTransactionPurchasedRequestFailed(message);}
		//准备购买请求
		public void onPaymentTransactionPurchasedPrepareRequest(string message){OnPaymentTransactionPurchasedPrepareRequest(message);}
		//购入请求发送成功
		public void onPaymentTransactionPurchasedPostRequest(string message){OnPaymentTransactionPurchasedPostRequest(message);}
		//购入正常终了
		public void onPaymentTransactionPurchasedFinished(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onPaymentTransactionPurchasedFinished : " + nullCheckString(message));
		}
		//购入取消
		public void onPaymentTransactionCancel(string message){OnPaymentTransactionCancel(message);}

		//重要从store获取的该位置并记录
		public void onStartBillingSuccess(string message){

			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onStartBillingSuccess : " + nullCheckString(message));
			// The message is expected to be a JSON object. Only its product_id is read, and it is
			// used for the same JPY payment event as the post-request callback.
			if(!string.IsNullOrEmpty(message)){
				object items = Json.Deserialize(message);
				// This local variable hides the itemList property inside this method.
				// GetItemParameter still searches the property.
				Dictionary<string , object> itemList = items.ToSimpleDictionary();
				if(itemList.ContainsKey("product_id")){
					//Partytrackの支払いイベント送信を行う
					string pid = itemList["product_id"].ToString();
					StoreData pitem = GetItemParameter(pid);
					if(pitem != null){
						if(pitem.JPY > 0 ){
							Partytrack.sendPayment(pid , 1 , "JPY" , pitem.JPY);
						}
					}
				}
			}
			
		}
		/// <summary>
		/// Raises the start billing item already ownerd event.
		/// </summary>
		/// <param name="message">Message.</param>
		public void onStartBillingItemAlreadyOwnerd(string message){
			// Sets a distinct state for an already-owned item, so callers can tell it apart from
			// other payment failures.
			state = State.BillingItemAlreadyOwnerd;
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onStartBillingItemAlreadyOwnerd : " + nullCheckString(message));
			actionMessage = "此Item已購入\n請由選項中的購入履歷恢復";
			if(Error != null){Error();}
		}
		public void onStartBillingException(string message){
			DeviceConsole.Log(@"-OZ-:onStartBillingException : " + nullCheckString(message));
			// Works like onProductRequestException: the text is mapped from the exception message,
			// ErrorForce is raised, and the state is unchanged.
			actionMessage = GetErrormessageByExceptionmessage(message);
			if(ErrorForce != null){ErrorForce();}
		}
		public void onConsumeSuccess(string message){
			// Consumption results are only recorded; neither callback changes the state or raises
			// an event.
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onConsumeSuccess : " + nullCheckString(message));
		}
		public void onConsumeFailed(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onConsumeFailed : " + nullCheckString(message));
		}
		/// <summary>
		/// Raises the consume exception event.
		/// </summary>
		/// <param name="message">Message.</param>
		public void onConsumeException(string message){
			DeviceConsole.Log(@"-OZ-:onConsumeException : " + nullCheckString(message));
			// Exception text goes through the same mapping and ErrorForce path as the other plugin
			// exceptions.
			actionMessage = GetErrormessageByExceptionmessage(message);
			if(ErrorForce != null){ErrorForce();}
		}

		//----------------------------  复原回调  -----------------------------
		/// <summary>
		/// Restore_S this instance.
		/// </summary>
		public void Restore_StoreKit(){
			DeviceConsole.Log(@"-OZ-:Restore_StoreKit");
			// Clears the message first so the restore's callback messages start fresh, then runs
			// the same Restore that CheckProduct uses.
			actionMessage = string.Empty;
			Restore();
		}
		/// <summary>
		/// Restore this instance.
		/// </summary>
		public void Restore(){
			DeviceConsole.Log(@"-OZ-:MobaFramework.RestorePayments");
			// The state is set before the plugin call, so CheckProduct's loop waits until a
			// restore callback changes it.
			state = State.Restoreing;
			MobaFramework.RestorePayments(gameObject.name);
		}
		//购入复原处理
		public void OnRestoreTransactionPrepareRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreTransactionPrepareRequest : " + nullCheckString(message));
		}
		//购入复原完成
		public void OnRestoreTransactionPostRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreTransactionPostRequest : " + nullCheckString(message));
		}
		//复原失败	
		public void OnRestoreTransactionFailed(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreTransactionFailed : " + nullCheckString(message));
			// RestoreFailed ends CheckProduct's restore wait. The message then tells the user that
			// some purchased items may not have been delivered.
			state = State.RestoreFailed;
			actionMessage = "已自動恢復購入情報\n並未正常終止\n有未交付的已購入Item\n請在確認通信狀態後、移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		public void OnRestoreTransactionFinished(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreTransactionFinished : " + nullCheckString(message));
			//restoreする項目はまだとっていそうだが過去実装に則ります
			MobaFramework.RestorePayments(gameObject.name);
		}

		//购入复原回退？
		public void OnRestorePrepareRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestorePrepareRequest : " + nullCheckString(message));
		}
		//成功购入复原
		public void OnRestorePostRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestorePostRequest : " + nullCheckString(message));
		}
		//复原失败
		public void OnRestoreFailed(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreFailed : " + nullCheckString(message));
			state = State.RestoreFailed;
			// Uses the same text, state and Error path as OnRestoreTransactionFailed.
			actionMessage = "已自動恢復購入情報\n並未正常終止\n有未交付的已購入Item\n請在確認通信狀態後、移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		//正常复原完成
		public void OnRestoreFinished(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:OnRestoreFinished : " + nullCheckString(message));
			// Restored ends CheckProduct's restore wait so that it can go on to the product list.
			state = State.Restored;
		}
		//购入复原执行
		public void onRestorePrepareRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onRestorePrepareRequest : " + nullCheckString(message));
		}
		//复原购入成功
		public void onRestorePostRequest(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onRestorePostRequest : " + nullCheckString(message));
		}
		//购入正常终了
		public void onRestoreFinished(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onRestoreFinished : " + nullCheckString(message));
			// Behaves the same as OnRestoreFinished for the camelCase callback name.
			state = State.Restored;
		}
		//复原失败
		public void onRestoreFailed(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onRestoreFailed : " + nullCheckString(message));
			state = State.RestoreFailed;
			actionMessage = "已自動恢復購入情報\n並未正常終止\n有未交付的已購入Item\n請在確認通信狀態後、移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		//复原解放失败
		public void onRestoreException(string message){
			actionMessage += addMessage(message);
			DeviceConsole.Log(@"-OZ-:onRestoreException : " + nullCheckString(message));
			// Unlike the other exception callbacks, this one sets RestoreFailed and raises Error
			// rather than ErrorForce, so it also ends CheckProduct's restore wait.
			state = State.RestoreFailed;
			actionMessage = "已自動恢復購入情報\n並未正常終止\n有未交付的已購入Item\n請在確認通信狀態後、移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報" + addActionMessage(actionMessage);
			if(Error != null){Error();}
		}
		//----------------------------  信息复原根据  -----------------------------
		public void GetRestoreItemNum(){
			// Callers poll the state: onRestoreNum moves it to GetRestoreNumSuccess, and
			// onRestorePaymentNumException moves it to GetRestoreNumError. Neither path raises an
			// event.
			state = State.GettingRestoreNum;
			DeviceConsole.Log(@"-OZ-:paymentMnanager GetRestoreItemNum");
			MobaFramework.GetRestoreItemNum(gameObject.name);
		}
		//获取测约金额
		public void onRestoreNum(string message){
			// The raw plugin message replaces actionMessage, so callers read the result from
			// there.
			actionMessage = message;
			DeviceConsole.Log(@"-OZ-:paymentMnanager onRestoreNum : " + nullCheckString(message));
			state = State.GetRestoreNumSuccess;
		}
		//意外的测约信息获取失败
		public void onRestorePaymentNumException(string message){
			actionMessage = message;
			DeviceConsole.Log(@"-OZ-:paymentMnanager onRestorePaymentNumException : " + nullCheckString(message));
			state = State.GetRestoreNumError;
		}

		//从异常信息获取erorimessage
		private string GetErrormessageByExceptionmessage(string mess){
			// The message must not be null, because IndexOf is called on it directly. When the
			// marker text is present, only the final character is converted. For example,
			// "...service response error code:5" gives 5 and the ERR:5 text. Codes with no case,
			// such as 2, and the value -1 left when the marker is absent, fall through to the raw
			// message.
			int i = -1;
			if(mess.IndexOf(@"service response error code:") >= 0 ){
				i = mess.Substring(mess.Length - 1).ToInt();
			}
			string ret ;
			switch(i){
			case 0:
				ret = @"成功";
				break;
			case 1:
				ret = @"處理已被取消";
				break;
			case 3:
				ret = @"因googlePlay的版本太舊、無法進行處理。請在更新googlePlay的版本後、再次嘗試";
				break;
			case 5:
				ret = @"googlePlay的購入處理發生了錯誤\n(ERR:5)";
				break;
			case 6:
				ret = @"googlePlay的購入處理發生了錯誤\n(ERR:6)";
				break;
			case 7:
				ret = @"googlePlay的購入處理發生了錯誤\n(ERR:7)";
				break;
			case 8:
				ret = @"googlePlay的購入處理發生了錯誤\n(ERR:8)";
				break;
			case 4:
				ret = @"googlePlay的購入處理發生了錯誤\n(ERR:4)";
				break;
			default:
				ret = mess;
				break;
			}
			return ret;
		}
		//add izmessage
		private string addMessage(string mess){
			// Null or empty input adds nothing; any other input gets a trailing newline, so "abc"
			// becomes "abc\n".
			if(string.IsNullOrEmpty(mess)){return string.Empty;}
			return mess + "\n";
		}
		private string addActionMessage(string act){
			// Ignores its argument and always returns an empty string.
			return string.Empty;
		}

		private string nullCheckString(string mess){
			// Substitutes "null" for both null and empty strings, for log output only.
			return (string.IsNullOrEmpty(mess))?"null" : mess;
		}

		public StoreData GetItemParameter(string pid){
			// Returns the first entry whose productID equals pid, or null when none matches. A
			// null pid never matches, because CompareTo(null) returns 1.
			foreach(StoreData i in itemList){
				if(i.productID.CompareTo(pid) == 0){
					return i;
				}
			}
			return null ;
		}
	}
}
