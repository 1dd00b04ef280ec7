/*
 * Holds story progress, flags, a fixed-size mail box, per-language play counts and the user name,
 * and converts them to and from the flat dictionary that DataManager serializes to JSON.
 * initParameters sets defaults and setDictionaryObjects overwrites only the keys it finds, so they
 * must run in that order. Mail entries sit newest-first in a six-slot array and are stored as
 * comma-separated strings, one key per filled slot. Progress only moves forward through
 * SetTopChapter, which also asks DataManager to save.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Obnedor {

public class GameRootData : SaveDataBase
{
	private		EntangledInt		_TopChapter;
	private		EntangledInt		_TopParagraph;

	public 		Dictionary<string, string> Flags{ get; set; }
	public 		Dictionary<string, string> TempFlags{ get; set; }
	public		MailData[]			mailData;

	/// <summary>
	/// Holds the version read from the save, which DataManager's ConvertSaveDataVersions compares
	/// with NowSaveDataVersion.
	/// </summary>
	public		int					LastSaveDataVersion  =  NowSaveDataVersion;

	public  int TopChapter { get { return _TopChapter.Value; } private set { _TopChapter.Value = value;} }
	public  int TopParagraph { get { return _TopParagraph.Value; } private set { _TopParagraph.Value = value;} }

	public const int NowSaveDataVersion = 1;

	// プレイ済みサインカウント
	private		int					read_zh;							// 中国語版でプレイしたとき
	private		int					read_jp;							// 日本語版でプレイしたとき

	// ユーザ名
	public		string				firstName;
	public		string				lastName;

	// ---

	public		GameRootData(){}

	/// <summary>
	/// 起動時に一度呼ばれます
	/// </summary>
	public  override    void        initParameters()
	{
		// Created before TopChapter and TopParagraph are set, because those properties write
		// through these fields.
		_TopParagraph = new EntangledInt();
		_TopChapter = new EntangledInt();

		// 開始時はチャプター１のスタートから
		TopChapter = 1;
		TopParagraph = 1;

		// Windows版は、チャプター8から
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
		{
			TopChapter = 8;
			TopParagraph = 1;
		}

		// フラグ
		Flags = new Dictionary<string, string>();

		// Every slot starts null, and null slots are skipped when saving.
		mailData = new MailData[MAIL_BOX_CAPACITY];

		read_zh = 0;
		read_jp = 0;

		firstName = "唯";
		lastName = "一條";
	}

    /// <summary>
    /// カスタムデータをディクショナリ化
    /// </summary>
    /// <returns>The dictionary objects.</returns>
    public  override  Dictionary<string,object> getDictionaryObjects()
	{
		const string top_c = "TopChapter";
		const string top_p = "TopParagraph";
		const string flag = "Flags";
		const string mail = "Mail_Data";
		const string zh = "read_zh";
		const string jp = "read_jp";
		const string firstN = "FirstName";
		const string lastN = "LastName";
		const string saveDataV = "SaveDataVersion";
		{
			Dictionary<string, System.Object> buff = new Dictionary<string, object>();
			buff[top_c] = TopChapter;
			buff[top_p] = TopParagraph;
			buff[flag] = Flags;
			for(int i = 0; i < MAIL_BOX_CAPACITY; i++)
			{
				// Slot i is stored under Mail_Data followed by i, such as Mail_Data0; empty slots
				// get no key.
				if(mailData[i] != null) buff[mail + i.ToString()] = mailData[i].toString();
			}
			buff[zh] = read_zh;
			buff[jp] = read_jp;
			buff[firstN] = firstName;
			buff[lastN] = lastName;

			// Writes the current constant, not LastSaveDataVersion.
			buff[saveDataV] = NowSaveDataVersion ;

			return buff;
		}
	}

	/// <summary>
	/// カスタムデータを初期化
	/// </summary>
	/// <param name="dic">Dic.</param>
	public  override    void setDictionaryObjects(Dictionary<string,object> dic)
	{
		const string top_c = "TopChapter";
		const string top_p = "TopParagraph";
		const string flag = "Flags";
		const string mail = "Mail_Data";
		const string zh = "read_zh";
		const string jp = "read_jp";
		const string firstN = "FirstName";
		const string lastN = "LastName";
		const string saveDataV = "SaveDataVersion";

		// Keys missing from dic leave the current values in place, so defaults from initParameters
		// survive loading older data.
		if(dic.ContainsKey(top_c))
		{
			TopChapter = ObnedorTools.ToInt(dic[top_c]);
		}
		if(dic.ContainsKey(top_p))
		{
			// ローカル処理チャプター設定
			TopParagraph = ObnedorTools.ToInt(dic[top_p]);
		}
		if(dic.ContainsKey(flag))
		{
			Flags = ScenarioEngine.Utility.JsonToDictionary<string>(dic[flag]);
		}

		for(int i = 0; i < MAIL_BOX_CAPACITY; i++)
		{
			string key = mail + i.ToString();
			if(dic.ContainsKey(key))
			{
				// An entry that fails the format check in createFromString becomes null.
				mailData[i] = MailData.createFromString(dic[key].ToString());
			}
		}
		if(dic.ContainsKey(zh))
		{
			read_zh = ObnedorTools.ToInt(dic[zh]);
		}
		if(dic.ContainsKey(jp))
		{
			read_jp = ObnedorTools.ToInt(dic[jp]);
		}
		if(dic.ContainsKey(firstN)) firstName = dic[firstN] as string;
		if(dic.ContainsKey(lastN)) lastName = dic[lastN] as string;
		if(dic.ContainsKey(saveDataV))
		{
			LastSaveDataVersion  = ObnedorTools.ToInt(dic[saveDataV]);
		}
	}

	/// <summary>
	/// トップのチャプターrou
	/// レスを更新する 過去のチャプターは更新しない
	/// </summary>
	/// <param name="chapt">Chapt.</param>
	public void SetTopChapter(int chapt, int para)
	{
		// Example: at chapter 3 paragraph 5, (3,7) raises the paragraph to 7, (4,2) moves to
		// chapter 4 paragraph 2, and (2,9) changes nothing. A save is scheduled in every case.
		if(TopChapter <= chapt)
		{
			if(TopChapter < chapt)
			{
				TopChapter = chapt;
				TopParagraph = para;
			}

			if(TopParagraph < para) TopParagraph = para;
		}

		DataManager.GetDataManager().WriteSaveData();
	}

	/// <summary>
	/// 「１章のスタートから」が押された時に、ローカル値と差分をとる
	/// </summary>
	/// <returns>The amount of chapter header passed.</returns>
	public int GetAmountOfChapterHeaderPassed()
	{
		int count = 0;
		
		if(Flags != null)
		{
			if(Flags.Count > 0)
			{
				// ワードを探す
				foreach(string s in Flags.Keys)
				{
					DeviceConsole.Log("key = " + s);

					// Counts keys that contain _se_cp_ anywhere; the values are ignored.
					if(s.IndexOf("_se_cp_") >= 0)
					{
						count ++;
						DeviceConsole.Log("Count upped " + count);
					}
				}
			}
		}
		
		return count;
	}

	/// <summary>
	/// リクエストが必要なチャプター以上立っているか
	/// チャプター1のパラグラフ3以上であれば、リクエストを行う
	/// </summary>
	public bool IsRequireMinimumSet()
	{
		return (TopChapter > 1 || TopParagraph >= 3);
	}

	/// <summary>
	/// 1章2章がワンセットのため、基底のチャプター番号を算出して返す
	/// </summary>
	public static int NextLoadChapter(int chapter, int paragraph)
	{
		// Chapter 1 up to paragraph 2 gives chapter 1, and anything else gives the next chapter,
		// so (1,3) gives 2 and (5,1) gives 6.
		return (chapter == 1 && paragraph <= 2) ? 1 : chapter + 1;
	}

	private const int MAIL_BOX_CAPACITY = 6;

	/// <summary>
	/// メールを追加
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void insertMailDeta(int id)
	{
		// あふれシフト
		for(int i = MAIL_BOX_CAPACITY - 1; i > 0; --i)
		{
			// Shifts every entry down one slot, so when the box is full the entry in the last slot
			// is dropped.
			mailData[i] = mailData[i - 1];
		}
		// 一番上にorder
		mailData[0] = new MailData(id);
	}

	/// <summary>
	/// メールを消す
	/// </summary>
	/// <param name="index">Index.</param>
	public void removeMailDeta(int index)
	{
		// An out-of-range index is ignored; later entries shift up and the last slot is cleared.
		if(index < 0 || index >= MAIL_BOX_CAPACITY) return;

		// 消した跡シフト
		for(int i = index; i < (MAIL_BOX_CAPACITY - 1); ++i)
		{
			mailData[i] = mailData[i + 1];
		}
		mailData[MAIL_BOX_CAPACITY - 1] = null;
	}

	/// <summary>
	/// メールのデータ
	/// </summary>
	public class MailData
	{
		public int id;
		public string date;
		public bool read;

		public MailData(int id)
		{
			this.id = id;
			this.date = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			this.read = false;
		}

		public MailData(int id, string date, bool read)
		{
			this.id = id;
			this.date = date;
			this.read = read;
		}

		public static MailData createFromString(string s)
		{
			if(string.IsNullOrEmpty(s)) return null;
			// Expects an id, a date as yyyy/MM/dd HH:mm and a read flag, separated by commas, as
			// toString writes them. The flag reads as false only when it is exactly 0.
			if(Regex.IsMatch(s, "[0-9]+,[0-9][0-9][0-9][0-9]/[01][0-9]/[0-3][0-9] [0-2][0-9]:[0-5][0-9],[01]"))
			{
				string[] newData = s.Split(',');
				return new MailData(	ObnedorTools.ToInt(newData[0]),
										newData[1],
										(newData[2] == "0") ? false : true
									);
			}

			return null;
		}

		/// <summary>
		/// PlayerPrefs放り込みString生成
		/// </summary>
		/// <returns>The string.</returns>
		public string toString()
		{
			// Example: id 12, unread, gives 12, a comma, the date, a comma, then 0.
			string s = id.ToString() + ',' + date + ',';
			return s + ((read) ? '1' : '0');
		}
	}

	/// <summary>
	/// プレイ済みサインカウント:プレイした言語のカウントを+1
	/// </summary>
	public void readCountUp(bool isZh)
	{
		if(isZh)
		{
			// Stops at int.MaxValue instead of overflowing.
			if(read_zh < int.MaxValue) read_zh++;

		}
		else
		{
			if(read_jp < int.MaxValue) read_jp++;
		}
	}
}
}
