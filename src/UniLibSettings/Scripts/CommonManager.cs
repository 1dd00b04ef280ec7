/*
 * A single persistent manager object owns the shared UI roots, the screen-fade veil, the optional
 * manager children and two SDK sessions. Awake creates the popup root and the inactive fade root,
 * then instantiates each configured optional prefab as a child. Start begins the Tapjoy connection
 * and Partytrack. FadeOut creates a veil that FadeIn later dismisses; the veil's finish handler
 * clears it so that another fade can start. ResetApp tears down all root objects and reloads the
 * first scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

[RequireComponent(typeof(AudioListener))]
[System.Serializable]
public class CommonManager : MonoBehaviour{

	/// <summary>
	/// Awake assigns this field, and GetInstance falls back to loading the CommonManager prefab
	/// when it is null.
	/// </summary>
	private static CommonManager instance = null;

	/// <summary>
	/// FadeOut silently ignores any FadeType that has no entry in this map.
	/// </summary>
	public Dictionary<FadeType, string> fadeTypePrefabName;
	/// <summary>
	/// Keyed by prefab name, so two optional prefabs with the same name make Dictionary.Add throw
	/// during Awake.
	/// </summary>
	private Dictionary<string, GameObject> optionManagers;

	/// <summary>
	/// Filling these collections in the constructor guarantees they exist before Awake uses them.
	/// </summary>
	public CommonManager(){
		this.fadeTypePrefabName = new Dictionary<FadeType, string>();
		this.fadeTypePrefabName.Add(FadeType.Normal, "Prefabs/Fade/NormalFade");
		this.fadeTypePrefabName.Add(FadeType.Normal_Now,"Prefabs/Fade/Normal_NowFade");
		this.fadeTypePrefabName.Add(FadeType.Now_Now, "Prefabs/Fade/Now_NowFade");
		optionManagers = new Dictionary<string, GameObject>();
	}

	private GameObject fadeInOutRoot;

	/// <summary>
	/// _isTapjoyConnect marks a pending connect request, _isTapjoyInit marks a successful connect,
	/// and _isTapjoySetId marks that a user ID has been sent.
	/// </summary>
	private bool _isTapjoyInit = false;
	private bool _isTapjoySetId = false;
	private bool _isTapjoyConnect = false;
	private bool _isPartytrackInit = false;

	public GameObject popupRoot
	{
		get; private set;
	}

	public BGMManager bgmManager {
		get; private set;
	}

	public SEManager seManager {
		get; private set;
	}

    public FadeVeilBase fadeVeil
    {
        get; private set;
    }

	//---------------------------------------------
	// Lifecycle Events
	//---------------------------------------------

	void Awake()
	{	
		// A later Awake on another instance overwrites this reference.
		instance = this;
		GameObject.DontDestroyOnLoad(this.gameObject);

		Application.targetFrameRate = 30;

		popupRoot = this.CreatePopupRoot();


		//create InOutUiROOt
		var fadeInOutRootInstance = ObnedorTools.CreateFromResourcePrefab<FadeInOutUIRoot>("FadeInOutUIRoot");
		fadeInOutRootInstance.Setup();
		fadeInOutRoot = fadeInOutRootInstance.gameObject;
		// The fade root stays inactive until FadeOut needs it, and FadeIn's finish handler
		// deactivates it again.
		fadeInOutRoot.SetActive(false);


		// Settings may supply no prefab list; in that case no option managers exist and both
		// manager properties stay null.
		if (OptionalManagerSettings.Prefabs != null){
			foreach(GameObject g in OptionalManagerSettings.Prefabs)
				this.optionManagers.Add(g.name, ObnedorTools.AddChild(this.gameObject, g, false));
		}
		// Each of these is null if no option-manager child carries that component.
		seManager = GetOptionManager<SEManager>();
		bgmManager = GetOptionManager<BGMManager>();

	}

	/// <summary>
	/// TapjoyInit is called without a callback, so its outcome is only reflected in the flags.
	/// </summary>
	void Start()
	{
		TapjoyInit();
		PartytrackInit();
	}
	
	void Update ()
	{
	}

	void OnDestroy()
	{
	}

	void OnApplicationPause(bool pause)
	{
	}

	//---------------------------------------------
	// Private Methods
	//---------------------------------------------

	//ChildPopupRoot 判定

	private GameObject CreatePopupRoot()
	{
		// Among all PopupRoot objects tagged "PopupGUI", the last one enumerated wins.
		GameObject res = null;

		var objects = GameObject.FindObjectsOfType(typeof(PopupRoot));
		if (objects.Length > 0) {
			foreach (var a in objects) {
				var component = a as Component;
				var go = component != null ? component.gameObject : null;
				if (go != null) {
					if (go.tag == "PopupGUI") {
						res = go;
					}
				}
			}
		}

		// 見つからなければ作る
		if (res == null){
			// When none exists, the prefab is instantiated and the whole instantiated root is kept
			// across scene loads. The returned object is the child that holds PopupRoot.
			var prefab = Resources.Load("GamePopupUIRoot") as GameObject;
            var root = Instantiate(prefab) as GameObject;
            res = root.GetComponentInChildren<PopupRoot>().gameObject;
			Object.DontDestroyOnLoad(root);
		}

		return res;
	}


	public void FadeOut(FadeType type = FadeType.Normal)
	{
		// Only one veil exists at a time; calling this while a veil is alive does nothing. The new
		// veil is parented under the first UIPanel found under the fade root.
		if (this.fadeTypePrefabName.ContainsKey(type) && this.fadeVeil == null){
			this.fadeInOutRoot.SetActive(true);
			this.fadeVeil = ObnedorTools.CreateFromResourcePrefabInParent<FadeVeilBase>(this.fadeTypePrefabName[type], this.fadeInOutRoot.GetComponentInChildren<UIPanel>().gameObject);
	        this.fadeVeil.FadeOut();
		}
	}

	public bool FadeIn(){
		// Returns true whenever a veil exists, even if the veil's own state check ignores the
		// FadeIn call. The finish handler resets fadeVeil so that the next FadeOut can proceed.
		if (this.fadeVeil != null){
			this.fadeVeil.FadeIn();
	        this.fadeVeil.onFadeInFinished += () => {
	            this.fadeVeil = null;
	            this.fadeInOutRoot.SetActive(false);
	        };
			return true;
		}
		return false;
	}

	public TClass GetOptionManager<TClass>() where TClass : Component{
		// Returns the first match in dictionary enumeration order, or null when no child has the
		// component.
		foreach(KeyValuePair<string, GameObject> pair in this.optionManagers) {
			if (pair.Value.GetComponent<TClass>() != null) {
				return pair.Value.GetComponent<TClass>();
			}
		}

		return null;
	}

	//---------------------------------------------
	// Public Methods (static)
	//---------------------------------------------

	public static CommonManager GetInstance()
	{
		// Instantiating the prefab also runs its Awake, which assigns instance as well.
		if (instance == null) {
            instance = ObnedorTools.CreateFromResourcePrefab<CommonManager>("CommonManager");
        }
        return instance;
	}

	//------------------------------
	// APP初期化
	//------------------------------
	public static void ResetApp()
	{
		// Clearing the instance first lets GetInstance build a fresh manager after the reload.
		// Destroy is deferred until the end of the frame, and LoadLevel(0) loads the first scene
		// in the build list.
		instance = null;

		// ※:アプリケーションの再起動
		var objects = GameObject.FindObjectsOfType(typeof(Transform));
		var rootObjects = new List<Transform>();
		foreach (var a in objects) {
			var go = a as Transform;
			if (go.parent == null) {	// 親がいない事:ルートオブジェクト
				rootObjects.Add(go);
			}
		}

		foreach (var t in rootObjects) {
			Object.Destroy(t.gameObject);
		}

		System.GC.Collect();

		Application.LoadLevel(0);
	}

	//------------------------------
	// Tapjoy初期化
	//------------------------------

	public bool isTapjoyInit(){
		// A successful connect alone is not enough: each call retries setting the user ID until
		// TapjoyCreateUserId yields one.
		if (_isTapjoyInit) {
			if (!_isTapjoySetId) {
				TapjoyRefreshUserId();
			}
			return _isTapjoySetId;
		}
		return false;
	}

	public void TapjoyInit(System.Action<bool> callback = null){
		
		// Both delegates are declared before they are assigned so that each lambda can unsubscribe
		// both handlers.
		System.Action callSuccess = null;
		System.Action callFailed = null;

		// An already-connected session reports success immediately.
		if (_isTapjoyInit) {
			if (callback != null) {
				callback(true);
			}
			return;
		}

		// While a request is pending, a second caller gets its own one-shot handlers and no new
		// request is sent. Without a callback, the call simply returns.
		if (_isTapjoyConnect) {
			if (callback != null) {
				callSuccess = () => {
					TapjoyPlugin.connectCallSucceeded -= callSuccess;
					TapjoyPlugin.connectCallFailed -= callFailed;
					callback(true);
				};
				callFailed = () => {
					TapjoyPlugin.connectCallSucceeded -= callSuccess;
					TapjoyPlugin.connectCallFailed -= callFailed;
					callback(false);
				};
				TapjoyPlugin.connectCallSucceeded += callSuccess;
				TapjoyPlugin.connectCallFailed += callFailed;
			}
			return;
		}
		
		string tapjoyAppID = UniLibSettings.CurrentTapjoyAppID;
		string tapjoyAppKey = UniLibSettings.CurrentTapjoyAppSecretKey;

		// Missing settings still report success, but neither _isTapjoyInit nor _isTapjoyConnect
		// changes.
		if (string.IsNullOrEmpty(tapjoyAppID) || string.IsNullOrEmpty(tapjoyAppKey)) {
			// 値がなくてもCallBackは帰だ。
			if (callback != null) {
				callback(true);
			}
			return;
		}

		Dictionary<string, object>  parameters = new Dictionary<string, object>();
		
		// This flag is set before the request so that overlapping calls take the pending branch
		// above.
		_isTapjoyConnect = true;
		
		callSuccess = () => {
			TapjoyPlugin.connectCallSucceeded -= callSuccess;
			TapjoyPlugin.connectCallFailed -= callFailed;
			
			_isTapjoyConnect = false;
			_isTapjoyInit = true;
			
			if (callback != null) {
				callback(true);
			}
		};
		
		callFailed = () => {
			TapjoyPlugin.connectCallSucceeded -= callSuccess;
			TapjoyPlugin.connectCallFailed -= callFailed;
			_isTapjoyConnect = false;
			
			if (callback != null) {
				callback(false);
			}
		};
		
		TapjoyPlugin.connectCallSucceeded += callSuccess;
		TapjoyPlugin.connectCallFailed += callFailed;
		
		TapjoyPlugin.RequestTapjoyConnect(tapjoyAppID, tapjoyAppKey, parameters);
	}

	public void TapjoyShowOffers(System.Action close = null)
	{
		System.Action<TapjoyViewType> callBack = null;

		// Offers are shown only after init and the user ID are both set. The close callback fires
		// only when the offerwall view closes, and it then unsubscribes itself.
		if (this.isTapjoyInit()) {
			if (close != null) {
				callBack = (t) => {
					if (t == TapjoyViewType.TJC_VIEW_OFFERWALL) {
						TapjoyPlugin.viewClosed -= callBack;
						close();
					}
					return;
				};
				TapjoyPlugin.viewClosed += callBack;
			}
			TapjoyPlugin.ShowOffers();
		}
	}

	private string TapjoyCreateUserId()
	{
		int userid = DataManager.GetDataManager().systemSaveData.UserID;
		
		// Returns null when the base URL is empty or the user ID is 0. TapjoyRefreshUserId then
		// leaves the ID unset.
		if (string.IsNullOrEmpty(MFRequest.BaseURL) || userid == 0) {
			return null;
		}
		
		// The UTF-8 bytes of the URL string are Base64-encoded and then made URL-safe: '+' becomes
		// '-', '/' becomes '_', and trailing '=' padding is removed.
		string userString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(MFRequest.BaseURL + "/tapjoy.php?mid=" + userid.ToString()));
		return userString.Replace('+', '-').Replace('/', '_').TrimEnd(new char[]{'='});
	}

	public void TapjoyRefreshUserId()
	{
		string userid = TapjoyCreateUserId();
		
		if (userid != null) {
			TapjoyPlugin.SetUserID(userid);
			this._isTapjoySetId = true;
		}

	}

	//------------------------------
	// Partyトラッカー
	//------------------------------

	public bool isPartytrackInit()
	{
		return this._isPartytrackInit;
	}
	
	public bool PartytrackInit()
	{
		if (this._isPartytrackInit){
			return true;
		}
		
		int partytrackID = UniLibSettings.CurrentPartytrackAppID;
		string partytrackKey = UniLibSettings.CurrentPartytrackAppKey;

		// Partytrack starts only with a non-zero ID and a non-empty key. The method returns true
		// if Partytrack was started now or earlier.
		if (partytrackID != 0 &&
		    !string.IsNullOrEmpty(partytrackKey)){
			Partytrack.start(partytrackID, partytrackKey);
			this._isPartytrackInit = true;
			return true;
		}
		return false;
	}

	public void PartytracksendPayment(string itemName, int itemNum, string itemPriceCurrency, double itemPrice)
	{
		// Payments sent before Partytrack is initialized are dropped.
		if (_isPartytrackInit){
			Partytrack.sendPayment(itemName, itemNum, itemPriceCurrency, itemPrice);
		}
	}
}
