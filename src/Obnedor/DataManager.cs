/*
 * Holds the game's persistent state as a Unity component reached through a lazily cached
 * singleton. It loads that state from two encoded files at Awake and writes it back at most once
 * per frame after a save is requested. ReadFromFile and WriteSaveDataBody_B share one file layout:
 * MiniJSON text as UTF-16 bytes, scrambled byte by byte, behind a four-byte version header. Each
 * write goes to a temporary file that is checked before and after it replaces the real file.
 * Item-spending methods change counts and append uniquely keyed consume-queue entries, and
 * HistoryData stores scenario history as tab-separated text in numbered slot files.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using ScenarioEngine;

namespace Obnedor
{
public class DataManager : MonoBehaviour
{

	/// <summary>
	/// Keys shared by CreateRestoreSaveDataDictionay and RestoreSaveDataFromDictionay; the two
	/// methods must agree on them.
	/// </summary>
	private const string JSON_KEY_AUTOSAVEDATA = "auto_savedata";
	private const string JSON_KEY_GAMEROOT_DATA = "gameroot_data";

	// ゲームデータの保存ファイルパス
	private const string SaveDataPath = "/orepri_savedata.dat";
	/// <summary>
	/// This file holds only autoSaveData, and the file at SaveDataPath holds the other sections.
	/// Whether this file exists is what decides isSaveData.
	/// </summary>
	private const string ContinueDataPath = "/orepri_continue.dat";
	/// <summary>
	/// History slot files append the slot number to this name, so slot 0 is this path followed by
	/// 0.
	/// </summary>
	private const string HistoryDataPath = "/orepri_history.dat";

	/// <summary>
	/// Cycled through byte by byte in jamEncode and jamDecode, so changing it makes existing save
	/// files unreadable.
	/// </summary>
	private const string JammerString = "JAMMER_KEY_PLACEHOLDER";
	/// <summary>
	/// Compared with the first four file bytes read big-endian. writeBytesFromText writes 0x01,
	/// 0x00, 0x00, 0x00, which reads back as exactly this value.
	/// </summary>
	private const Int32 SaveDataVersion = 0x01000000;

	// URLs
	// AppStore等のダウンロードURL
	public	const string URL_AppDL = "http://www.store.example/orepri/store.php";

	// アプリの問い合わせ先ページのURL
	public static string URL_HelpSite {
		// Rebuilt from MFRequest.BaseURL on every read, so it follows any change to that value;
		// the empty setter discards assignments.
		get {
			return MFRequest.BaseURL + "/zh/support/trouble.php?support_usercode=";
		}
		set {}
	}

	// アプリの使い方ガイドページのURL
	public static string URL_UserGuideTop {
		get {
			return MFRequest.BaseURL + "/zh/userguide/top.php";
		}
		set {}
	}

	public static string URL_UserGuideWing {
		get {
			return MFRequest.BaseURL + "/zh/userguide/wing.php";
		}
		set {}
	}

	public static string URL_UserGuideInvite {
		get {
			return MFRequest.BaseURL + "/zh/userguide/invite.php";
		}
		set {}
	}

	public static string URL_UserGuideHandover {
		get {
			return MFRequest.BaseURL + "/zh/userguide/handover.php";
		}
		set {}
	}

	// 公式HPのURL
	public static string URL_HomePageTop = "http://www.homepage.example/soft/orepri/?lid=unity_zh";

	// 公式Youtubeチャンネルコンテンツ一覧ページのURL
	public static string URL_Youtube {
		get {
			return MFRequest.BaseURL + "/zh/move/youtube.php";
		}
		set {}
	}

	// データ
	public SystemSaveData systemSaveData;
	public LimiterItems limiterItems;
	public GameRootData gameRootData;
	/// <summary>
	/// Saved to the separate continue file, not with the other sections.
	/// </summary>
	public ContinueData autoSaveData;
	/// <summary>
	/// Pending item-consumption records keyed by transactionID; saved with the main file and
	/// rebuilt from it at load.
	/// </summary>
	public List<ItemConsumeQueue> itemConsumeData;
	public HistoryData historyData;
	public Dictionary<string, System.Object> nextSceneParam;

	/// <summary>
	/// Set by WriteSaveData and cleared in each LateUpdate, so any number of save requests in one
	/// frame produce a single write.
	/// </summary>
	private bool bDirty;
	/// <summary>
	/// True only when the continue file existed at the last ReadFromFile.
	/// </summary>
	public  bool isSaveData { get; private set; }

	// GameMainがあるクラス
	public static DataManager dataManager;

	// シングルトンオブジェクト インスタンス取得
	public static DataManager GetDataManager()
	{
		// Resolved once through CommonManager and cached; later calls return the cached instance.
		if(dataManager == null)
		{
			CommonManager preference = CommonManager.GetInstance();
			dataManager = preference.GetOptionManager<DataManager> ();
		}
		return dataManager;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Cleared before initParameters so that the first canDoAfterTouch call succeeds.
		isTouched = false;
		initParameters ();
	}

	// Use this for initialization
	void Start()
	{
		// セーブデータ版数更新
		ConvertSaveDataVersions();
	}

	// Update is called once per frame
	void Update() {}

	/// <summary>
	/// フレーム毎に呼び出されます
	/// </summary>
	void LateUpdate ()
	{
		// セーブを行う
		if(bDirty)
		{
			// LateUpdate runs after every Update in the frame, so changes made anywhere during
			// that frame are included in this write.
			WriteSaveDataBody();
		}

		// Cleared whether or not the write succeeded, so a failed write is not retried until
		// WriteSaveData is called again.
		bDirty = false;
	}

	private bool isTouched;
	/// <summary>
	/// Debounce: returns true for a first call and false for any call in the next 0.1 seconds or
	/// so, until TouchAfterCanDo clears the flag.
	/// </summary>
	public bool canDoAfterTouch()
	{
		if (isTouched) return false;
		isTouched = true;
		StartCoroutine(TouchAfterCanDo());
		return true;
	}

	private IEnumerator TouchAfterCanDo()
	{
		yield return new WaitForSeconds(0.1f);
		isTouched = false;
	}

	/// <summary>
	/// 起動時に一度呼ばれます
	/// </summary>
	public void initParameters()
    {
		Debug.Log("start init parameters");
		{
			nextSceneParam = new Dictionary<string, System.Object>();
		}

		// Each section gets its defaults first. ReadFromFile then overwrites only the keys present
		// in the files, so keys missing from older files keep these defaults.
		systemSaveData = new SystemSaveData();
		systemSaveData.initParameters();

		limiterItems = new LimiterItems();
		limiterItems.initParameters();

		gameRootData = new GameRootData();
		gameRootData.initParameters();

		autoSaveData = new ContinueData();
		autoSaveData.initParameters();

		Debug.Log("start init parameters2");

		// One slot, so through this instance only history slot 0 is ever saved or loaded.
		historyData = new HistoryData(1, Application.persistentDataPath + HistoryDataPath);

		Debug.Log("start init parameters3");

		// 消費アイテム待ちキュー初期化
		itemConsumeData = new List<ItemConsumeQueue>();

		// ファイル読み込み
		ReadFromFile();

		Debug.Log("start init parameters4");
	}

	/// <summary>
	/// データを削除
	/// </summary>
	public void DeleteParameters()
	{
		// Removes the files only; the in-memory sections keep their values until they are reloaded
		// or written out again by the next save.
		var path = Application.persistentDataPath + SaveDataPath;
		if(File.Exists(path)){
			File.Delete(path);
		}

		path = Application.persistentDataPath + ContinueDataPath;
		if(File.Exists(path)){
			File.Delete(path);
		}

		historyData.DeleteAll();
	}

	// ファイルからGetter
	void ReadFromFile()
	{
		Dictionary<string, System.Object> decodeData;
		string savetext;

		var path = Application.persistentDataPath + SaveDataPath;
		if(File.Exists(path))
		{
			savetext = readTextFromBinaryFile (path);

			// A payload that does not decode to a JSON object becomes an empty dictionary, which
			// leaves every section at its defaults.
			decodeData = Json.Deserialize (savetext) as Dictionary<string, System.Object> ?? new Dictionary<string, System.Object>();
			if(decodeData.ContainsKey("systemSaveData"))
			{
				Dictionary<string, System.Object> saveData = ObnedorTools.ToSimpleDictionary(decodeData["systemSaveData"]);
				systemSaveData.setDictionaryObjects(saveData);
			}

			if(decodeData.ContainsKey("limiterItems"))
			{
				Dictionary<string, System.Object> limitersData = ObnedorTools.ToSimpleDictionary(decodeData["limiterItems"]);
				limiterItems.setDictionaryObjects(limitersData);
			}

			if(decodeData.ContainsKey("gameRootData"))
			{
				Dictionary<string, System.Object> rootData = ObnedorTools.ToSimpleDictionary(decodeData["gameRootData"]);
				gameRootData.setDictionaryObjects(rootData);
			}

			if(decodeData.ContainsKey("itemConsumeData"))
			{
				List<System.Object> lstObj = ObnedorTools.ToList(decodeData["itemConsumeData"]);
				// Replaces the list instead of appending to it, so queue entries come only from
				// the file.
				itemConsumeData = new List<ItemConsumeQueue>();
				foreach(System.Object obj in lstObj)
				{
					itemConsumeData.Add(ItemConsumeQueue.Create(ObnedorTools.ToSimpleDictionary(obj)));
				}
			}
		}

		path = Application.persistentDataPath + ContinueDataPath;
		if(File.Exists(path))
		{
			savetext = readTextFromBinaryFile (path);

			decodeData = Json.Deserialize (savetext) as Dictionary<string, System.Object> ?? new Dictionary<string, System.Object>();
			if(decodeData.ContainsKey("autoSaveData"))
			{
				Dictionary<string, System.Object> continueData = ObnedorTools.ToSimpleDictionary(decodeData["autoSaveData"]);
				autoSaveData.setDictionaryObjects(continueData);
			}
			// Set whenever the file exists, even when its contents decoded to nothing usable.
			isSaveData = true;
		}
		else
		{
			isSaveData = false;
		}

		DeviceConsole.Log(limiterItems.ToString());
		DeviceConsole.Log(systemSaveData.ToString());
	}

	/// <summary>
	/// 保存OKサイン
	/// </summary>
	public void WriteSaveData()
	{
		bDirty = true;
	}

	/// <summary>
	/// ファイルを保存
	/// </summary>
	void WriteSaveDataBody()
	{
		// Up to five full attempts. Each attempt retries each file write five times, so one file
		// can be written up to 25 times.
		for( int i=0; i<5; i++ )
		{
			if(WriteSaveDataBody_B()) break;
		}


		// Afterwards both files must exist and be non-empty; if either is not, one more attempt is
		// made whatever the earlier results were.
		bool isGoodFile = true;

		{
			var path = Application.persistentDataPath + SaveDataPath;
			if( File.Exists(path) )
			{
				FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				if( fs.Length <= 0 ) isGoodFile = false;
				fs.Close();
			}
			else
			{
				isGoodFile = false;
			}
		}

		{
			var path = Application.persistentDataPath + ContinueDataPath;
			if( File.Exists(path) )
			{
				FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				if( fs.Length <= 0 ) isGoodFile = false;
				fs.Close();
			}
			else
			{
				isGoodFile = false;
			}
		}

		if(!isGoodFile)
		{
			WriteSaveDataBody_B();
		}
	}

	/// <summary>
	/// Writes the main file first and the continue file second. If the first write still fails
	/// after its retries, the second file is left untouched; the method returns true only when both
	/// writes succeed.
	/// </summary>
	bool WriteSaveDataBody_B()
	{
		var path = Application.persistentDataPath + SaveDataPath;

		Dictionary<string, System.Object> rawData = new Dictionary<string, System.Object>();

		rawData.Add ("systemSaveData", systemSaveData.getDictionaryObjects());
		rawData.Add ("limiterItems", limiterItems.getDictionaryObjects());
		rawData.Add ("gameRootData", gameRootData.getDictionaryObjects());
		List<Dictionary<string,object>> itemQueue = new List<Dictionary<string, object>>();

		// A list set to null elsewhere is replaced, so the serialized array is empty instead of
		// failing.
		if(itemConsumeData == null) itemConsumeData = new List<ItemConsumeQueue>();

		foreach(ItemConsumeQueue queue in itemConsumeData)
		{
			itemQueue.Add(queue.ToDictionary());
		}

		rawData.Add ("itemConsumeData", itemQueue);

		string saveData = Json.Serialize (rawData);

		bool result = false;
		for( int i=0; i<5; i++)
		{
			result = writeBytesFromText(path, saveData);
			if( result ) break;
		}

		if(!result) return false;

		path = Application.persistentDataPath + ContinueDataPath;
		rawData = new Dictionary<string, System.Object>();
		rawData.Add ("autoSaveData", autoSaveData.getDictionaryObjects ());
		saveData = Json.Serialize (rawData);

		for( int i=0; i<5; i++)
		{
			result = writeBytesFromText(path, saveData);
			if( result ) break;
		}
		if(!result) return false;

		DeviceConsole.Log("Written SaveFile");

		return true;

	}

	/// <summary>
	/// ファイルからのデータの読む込み
	/// </summary>
    /// <param name="path">Path.</param>
	string readTextFromBinaryFile(string path)
	{
		if(File.Exists(path))
		{
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			byte[] data = new byte[fs.Length];
			fs.Read(data, 0, data.Length);
			fs.Close();

			// Read big-endian, so bytes 01 00 00 00 give 0x01000000. A file shorter than four
			// bytes gets version 0 and is rejected.
			int version = (data.Length < 4) ? 0 : (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
			if(version == SaveDataVersion)
			{
				byte[] works = new byte[data.Length-4];
				Array.Copy(data, 4, works, 0, works.Length);
				// Only the bytes after the header are unscrambled. The result is decoded as UTF-16
				// little-endian, matching the Encoding.Unicode used in writeBytesFromText.
				works = jamDecode (works);

				string bufText = Encoding.Unicode.GetString (works);
				return bufText;
			}
			else
			{
				// A version mismatch returns null, as a missing file does.
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// ファイルをバイナリ形式で保存
	/// </summary>
	bool writeBytesFromText(string path, string texts)
	{
		byte[] originals = Encoding.Unicode.GetBytes(texts);
		// Allocated before scrambling. jamEncode keeps the array's length, so the payload fits
		// exactly after the four header bytes.
		byte[] works = new byte[originals.Length + 4];

		// jamEncode changes the array in place and returns that same array.
		originals = jamEncode (originals);

		works [0] = 0x01;
		works [1] = 0x00;
		works [2] = 0x00;
		works [3] = 0x00;

		Array.Copy(originals, 0, works, 4, originals.Length);

		try
		{
			// File.Replace needs an existing destination, so an empty file is created on the first
			// save.
			if(!File.Exists(path))
			{
				using(FileStream fs = new FileStream(path, FileMode.Create))
				{
				}
			}

			// Writing to a separate file first leaves the previous save intact if this write or
			// its check fails.
			string target = path + "_temp";
			using (FileStream fs = new FileStream(target, FileMode.Create))
			{
				fs.Write (works, 0, works.Length);
			}

			FileInfo info = new FileInfo(target);
			if(info.Length == 0)
			{
				return false;
			}

			if(!CheckSaveData(target))
			{
				return false;
			}

			// Swaps the checked temporary file into place without keeping a backup, then reads the
			// result back to confirm that it decodes.
			File.Replace(target, path, null);

			if(!CheckSaveData(path))
			{
				return false;
			}
		}
		catch (System.Exception e) {
			Debug.Log(e);
			return false;
		}

		return true;
	}

	/// <summary>
	/// A file passes when its header matches and its text decodes to a JSON object with at least
	/// one key.
	/// </summary>
	bool CheckSaveData(string path)
	{
		string josn_text = readTextFromBinaryFile (path);

		if(josn_text.Length == 0) return false;

		Dictionary<string,object> jsonData = (Json.Deserialize (josn_text) as Dictionary<string,object>);
		
		if(jsonData == null) return false;
		if(jsonData.Keys.Count == 0) return false;

		return true;
	}

	/// <summary>
	/// For each byte: XOR with the next key byte, cycling through the key, then add a counter that
	/// starts at 1 and wraps from 255 to 0 because it is a byte. So byte 0 becomes (b ^ key[0]) + 1
	/// and byte 1 becomes (b ^ key[1]) + 2.
	/// </summary>
	byte[] jamEncode(byte[] src)
	{
		byte[] jammer = System.Text.Encoding.ASCII.GetBytes (JammerString);
		int i;
		int x = 0;
		byte c = 1;
		for(i = 0; i < src.Length; i++)
		{
			src[i] = (byte)(src[i] ^ jammer[x]);
			src[i] = (byte)(src[i] + c);
			x = (x + 1) % jammer.Length;
			c++;
		}

		return src;
	}
	
	/// <summary>
	/// Undoes jamEncode by reversing each step in the opposite order: subtract the same counter,
	/// then XOR with the same key byte. Both passes must start at index 0 of the same buffer.
	/// </summary>
	byte[] jamDecode(byte[] src)
	{
		byte[] jammer = System.Text.Encoding.ASCII.GetBytes (JammerString);
		int i;
		int x = 0;
		byte c = 1;
		for(i = 0; i < src.Length; i++)
		{
			src[i] = (byte)(src[i] - c);
			src[i] = (byte)(src[i] ^ jammer[x]);
			x = (x + 1) % jammer.Length;
			c++;
		}
		
		return src;
	}

	// item
	public void CreateQueue(ItemConsumeQueue.QueueType type)
	{
		// Keeps generating identifiers until one matches no existing transactionID, so every
		// entry's ID is unique. This does not schedule a save.
		string GUID;
		bool isTerm = true;
		
		while(isTerm)
		{
			GUID = ItemConsumeQueue.CreateGUID();
			ItemConsumeQueue queue = itemConsumeData.Find(delegate(ItemConsumeQueue obj) {
				return obj.transactionID == GUID;
			});
			if(queue == null)
			{
				itemConsumeData.Add(ItemConsumeQueue.Create(type, GUID));
				isTerm = false;
			}
		}
	}

	/// <summary>
	/// Uses the same unique-ID loop as CreateQueue, but builds the entry with CreateMission and the
	/// crystal count.
	/// </summary>
	public void CreateMissionQueue(int num)
	{
		string GUID;
		bool isTerm = true;
		
		while(isTerm)
		{
			GUID = ItemConsumeQueue.CreateGUID();
			ItemConsumeQueue queue = itemConsumeData.Find(delegate(ItemConsumeQueue obj) {
				return obj.transactionID == GUID;
			});
			if(queue == null)
			{
				itemConsumeData.Add(ItemConsumeQueue.CreateMission(num, GUID));
				isTerm = false;
			}
		}
	}

	/// <summary>
	/// Removes the first entry with this ID and does nothing for an unknown ID. The change is not
	/// saved until WriteSaveData is called.
	/// </summary>
	public void ConsumeQueue(string transaction_id)
	{
		ItemConsumeQueue queue = itemConsumeData.Find(delegate(ItemConsumeQueue obj) {
			return obj.transactionID == transaction_id;
		});

		if(queue != null)
		{
			itemConsumeData.Remove(queue);
		}
	}

	/// <summary>
	/// Drops every pending entry and schedules a save.
	/// </summary>
	public void DeleteQueue()
	{
		itemConsumeData = new List<ItemConsumeQueue>();
		WriteSaveData();
	}

	/// <summary>
	/// ポケットWingを使います
	/// </summary>
	public bool UsePocketWing()
	{
		// Refuses at zero or below so the count never goes negative; the queued entry records the
		// spend.
		if(limiterItems.WingNum <= 0) return false;

		limiterItems.AddWingNum(-1);
		CreateQueue(ItemConsumeQueue.QueueType.pocket_wing);
		return true;
	}

	/// <summary>
	/// ストックWingを使います
	/// </summary>
	public bool UseStockWing()
	{
		if(limiterItems.StockWingNum <= 0) return false;

		limiterItems.AddStockWingNum(-1);
		CreateQueue(ItemConsumeQueue.QueueType.pocket_wing);
		return true;
	}

	/// <summary>
	/// クリスタルで挑戦中のミッションに投げかける(missionのストック数のみ増える)
	/// </summary>
	public bool UseCrystalMission(int use)
	{
		// Returns false without changes when fewer crystals are held than requested; the queued
		// entry carries the amount spent.
		if(limiterItems.CrystalNum < use) return false;
		limiterItems.AddCrystalNum(-use);
		CreateMissionQueue(use);
		return true;
	}

	/// <summary>
	/// クリスタルでこの場に立ち止まる
	/// </summary>
	public bool UseCrystalStill()
	{
		// Fixed costs: 60 crystals here and 150 in UseCrystalJamp.
		int use = 60;
		if(limiterItems.CrystalNum < use) return false;
		limiterItems.AddCrystalNum(-use);
		CreateQueue(ItemConsumeQueue.QueueType.use_crystal_still);
		return true;
	}

	/// <summary>
	/// クリスタルでその場からやり直す
	/// </summary>
	public bool UseCrystalJamp()
	{
		int use = 150;
		if(limiterItems.CrystalNum < use) return false;
		limiterItems.AddCrystalNum(-use);
		CreateQueue(ItemConsumeQueue.QueueType.use_crystal_jump);
		return true;
	}

	/// <summary>
	/// ストックWingをポケットに移します
	/// </summary>
	public bool MoveStockWingToPocket()
	{
		if(limiterItems.StockWingNum <= 0) return false;

		int num = limiterItems.StockWingNum;
		// Moves at most five: with 7 in stock, 5 move and 2 stay; with 3 in stock, all 3 move.
		if(num >= 5)
		{
			limiterItems.AddStockWingNum(-5);
			limiterItems.AddWingNum(5);
		}
		else
		{
			limiterItems.AddStockWingNum(-num);
			limiterItems.AddWingNum(num);
		}
		CreateQueue(ItemConsumeQueue.QueueType.move_stock_wing_to_pocket);
		return true;
	}

	/// <summary>
	/// RestoreSaveDataで復帰する際に渡すための辞書を生成
	/// </summary>
	public Dictionary<string, System.Object> CreateRestoreSaveDataDictionay()
	{
		// Paired with RestoreSaveDataFromDictionay, which reads the same two keys.
		var dic = new Dictionary<string, System.Object>();
		dic.Add(JSON_KEY_AUTOSAVEDATA, autoSaveData.getDictionaryObjects ());
		dic.Add(JSON_KEY_GAMEROOT_DATA, gameRootData.getDictionaryObjects());
		return dic;
	}

	/// <summary>
	/// 辞書から再ロードする
	/// </summary>
	IEnumerator RestoreSaveDataFromDictionay(Dictionary<string, System.Object> dictionary)
	{
		if(dictionary == null)
		{
			DeviceConsole.Log("Restore SaveData Empty");
			yield break;
		}
		
		DeviceConsole.Log("Restore SaveData !!");

		// Both keys must be present, because the dictionary indexer throws on a missing key. The
		// values pass through ToSimpleDictionary before they are loaded.
		autoSaveData.setDictionaryObjects( ObnedorTools.ToSimpleDictionary(dictionary[JSON_KEY_AUTOSAVEDATA]) );
		gameRootData.setDictionaryObjects( ObnedorTools.ToSimpleDictionary(dictionary[JSON_KEY_GAMEROOT_DATA]) );

		// セーブデータ版数更新
		ConvertSaveDataVersions();
	}

	/// <summary>
	/// Copies the account fields and limiter counts from the API result, then runs the restore as a
	/// nested coroutine, so the caller resumes only after the restore finishes.
	/// </summary>
	public IEnumerator SetDataFromAPIResult(APIUserDataResult data)
	{
		systemSaveData.UserID = data.member_id;
		systemSaveData.InviteCode = data.invite_code;
		systemSaveData.InviteeFlag = data.invitee_flg;
		systemSaveData.InvitedCount = data.invited_count;
		limiterItems.SetDataFromAPIResult(data);
		yield return StartCoroutine( RestoreSaveDataFromDictionay(data.restore_savedata) );
	}

	/// <summary>
	/// Caps wing purchases for some scenario files. The file name is split on '/', '_' and '.'.
	/// Only a name with at least three parts, a second part other than nm, and a first and second
	/// part matching one of the listed pairs gets a cap (145, 134 or 125); any other name allows
	/// buying.
	/// </summary>
	public bool canBuyWings(int iAdd)
	{
		string[] temp;
		char[] delimiterChars = { '/', '_', '.' };
		temp = autoSaveData.Filename.Split (delimiterChars);

		if(temp.Length<3) return true;
		if(temp[1] == "nm") return true;

		int has = 0;
		if(temp[0] == "tamaki")
		{
			if(temp[1] == "rc") {		has = 145;	}
			else if(temp[1] == "at") {	has = 134;	}
			else if(temp[1] == "bl") {	has = 125;	}
		}
		else if(temp[0] == "satoshi")
		{
			if(temp[1] == "rc") {		has = 145;	}
			else if(temp[1] == "at") {	has = 134;	}
			else if(temp[1] == "bl") {	has = 125;	}
		}
		
		if(has == 0) return true;

		// The third part is read as a count. Example: a cap of 134, a count of 40, 5 to add, 50 in
		// the pocket and 30 in stock total 125, which is within 134, so buying is allowed.
		int num = ObnedorTools.CheckToInt(temp[2]);

		if((num+iAdd+limiterItems.WingNum+limiterItems.StockWingNum) <= has)
		{
			return true;
		}
		return false;
	}

	     /// <summary>
	     /// True whenever the loaded version differs from the current one, whether it is lower or
	     /// higher.
	     /// </summary>
	     public      bool    isNeedSavedataVersionup()	{	return (gameRootData.LastSaveDataVersion   != GameRootData.NowSaveDataVersion);	 }

	void ConvertSaveDataVersions()
	{
		DeviceConsole.Log("ConvertSaveDataVersions");
		// The loop body sets the version to the current one, so the loop runs at most once. A save
		// is always scheduled afterwards, including when this runs from Start.
		while (isNeedSavedataVersionup ())
		{
			int nowsaveDat = gameRootData.LastSaveDataVersion ;
			DeviceConsole.Log("ConvertSaveDataVersions out");
			gameRootData.LastSaveDataVersion    = GameRootData.NowSaveDataVersion ;
		}

		WriteSaveData();
	}

	const  string CompAllReadKey = "clear";
	/// <summary>
	/// Only the presence of the key counts, not the value stored under it.
	/// </summary>
	public bool   isCompleteAllScenarioRead(){	return gameRootData.Flags.ContainsKey(CompAllReadKey);   }
	public void SetCompleteAllScenarioRead()
	{
		if (!gameRootData.Flags.ContainsKey(CompAllReadKey))
		{
			gameRootData.Flags[CompAllReadKey] = "1";
		}
	}

}

} // namespace

/// <summary>
/// Stores scenario history per slot, each slot in its own file named by Filename.
/// </summary>
public class HistoryData
{
    private string filename;
	private uint numOfSlot;

	public HistoryData(uint numOfSlot, string filename)
	{
		this.filename = filename;
		this.numOfSlot = numOfSlot;
	}

	public void Save(List<ScenarioEngine.History.Item> items)
	{
		Save(0, items);
	}

	/// <summary>
	/// A null list or a slot number at or past numOfSlot is ignored. Each item is written as name,
	/// tab, text, tab, and the slot file is overwritten.
	/// </summary>
	void Save(uint num, List<ScenarioEngine.History.Item> items)
	{
		if(items==null) return;

		if(num>=numOfSlot)
		{
			return;
		}

		using (StreamWriter writer = new System.IO.StreamWriter(Filename(num)))
		{
			var b = new System.Text.StringBuilder();

			foreach (var item in items)
			{
				b.Append(item.name);
				b.Append("\t");
				b.Append(item.text);
				b.Append("\t");
			}

			writer.Write(b.ToString());
		}
	}

	public List<ScenarioEngine.History.Item> Load()
	{
		return Load(0);
	}

	/// <summary>
	/// Returns null for an out-of-range slot or a missing file.
	/// </summary>
	List<ScenarioEngine.History.Item> Load(uint num)
	{
		if(num>=numOfSlot)
		{
			return null;
		}

		if(!File.Exists(Filename(num)))
		{
			return null;
		}

		List<ScenarioEngine.History.Item> items = new List<History.Item>();

		using (StreamReader reader = new StreamReader(Filename(num)))
		{
			string text = reader.ReadToEnd();
			// The trailing tab leaves an empty last element, which the loop skips. Example: A,
			// tab, x, tab, B, tab, y, tab splits into five parts and yields the items (A, x) and
			// (B, y).
			var names = text.Split('\t');

			for(int i=0; i<names.Length-1; i+= 2)
			{
				items.Add(new History.Item(names[i], names[i+1]));
			}
		}

		return items;
	}

	public void Copy(uint from)
	{
		Copy(from, 0);
	}

	/// <summary>
	/// A missing source slot loads as null, and Save then ignores it.
	/// </summary>
	public void Copy(uint from, uint to)
	{
		var items = Load(from);
		Save(to, items);
	}

	public void Delete()
	{
		Delete(0);
	}

	/// <summary>
	/// Does nothing when the slot file does not exist; unlike Save and Load, it does not check the
	/// slot against numOfSlot.
	/// </summary>
	public void Delete(uint num)
	{
		var filename = Filename(num);

		if(File.Exists(filename))
		{
			File.Delete(filename);
		}
	}

	public void DeleteAll()
	{
		for(uint i=0; i < numOfSlot; i++)
		{
			Delete(i);
		}
	}

	/// <summary>
	/// Appends the slot number directly, with no separator.
	/// </summary>
	string Filename(uint num)
	{
		return filename + num;
	}
}
