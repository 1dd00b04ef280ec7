/*
 * The shared header save data: user ID, invite and handover info, sound and auto-wing settings,
 * daily-wing popup state, present-button state, font settings, language and login bonus. It
 * round-trips through a dictionary, and most setters save at once through DataManager.
 * isForceGoTitle compares a saved yyyyMMddHH stamp with the current time to detect passing 4:00 on
 * a later day. The present-button state is an int whose ones digit is the status and whose tens
 * digit is kept across updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
	public class SystemSaveData  : SaveDataBase		// セーブ・ロードで共通使用させるヘッダーデータ
	{
		/// <summary>
		/// The cutoff hour. On the day after the stamp it becomes 24 + 4 = 28 in isForceGoTitle's
		/// hour count.
		/// </summary>
		private const int PassTimeForForceGoTitle = 4; // 同日　AM4:00 のパーセンテージ 24 + 4 = 28

		public int UserID { get; set; }
		public string InviteCode { get; set; }
		public bool Sound { get; private set; }
		public bool AutoUseWing { get; private set; }
		public bool ShowGainWingPopup { get; private set; }
		public string GainWingDate { get; private set; }
		public bool InviteeFlag { get; set; }
		public bool HandoverLock { get; private set; }
		public string HandoverCode { get; private set; }
		/// <summary>
		/// Defaults to "0", which is not 10 characters long, so the first isForceGoTitle call
		/// stamps the current time.
		/// </summary>
		private string SuccessRequestDate; // APIデータの保存時刻 yyyyMMddHH
		public int InvitedCount { get; set; } // 招待された人数
		private int LastInvitedCount; // プレゼントボタンの状態を更新させる為に、最終取得したuser_present_historyのinvited_countを保存しておく
		/// <summary>
		/// The values written are 1 (ones digit), 12 and 13 (tens digit 1); GetPresentButtonStatus
		/// keeps the tens digit.
		/// </summary>
		private int PresentButtonStatus; // プレゼントボタンの状態 0:非表示,1:点滅,2:一回押した,3:ポップアップの履歴確認押した
		private int PresentHistoryCount; // 最後に確認した履歴のidを覚えておく
		public int FontNumOfLine { get; private set; }	// フォント表示行数
		public float FontInterval { get; private set; }	// フォント行間値
		/// <summary>
		/// Stored under the key "Language", with a capital L.
		/// </summary>
		public int language;
		public int LoginBounus{ get; private set;}
		public int system_lock_level{ get; private set;}

		public override void initParameters()
		{
			UserID = 0;
			InviteCode = string.Empty;
			Sound = true;
			AutoUseWing = true;
			ShowGainWingPopup = false;
			GainWingDate = string.Empty;
			HandoverLock = false;
			HandoverCode = string.Empty;
			SuccessRequestDate ="0";
			InvitedCount = 0;
			LastInvitedCount = 0;
			PresentButtonStatus = 0;
			PresentHistoryCount = 0;
			language = 0;
			FontNumOfLine = -1;
			FontInterval  = -1;
			LoginBounus   = -1;
			// system_lock_level starts at 9999. It is absent from the dictionary, so it is never
			// saved or loaded.
			system_lock_level = 9999;
		}

		public override Dictionary<string, object> getDictionaryObjects()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			dic["UserID"]				= UserID;
			dic["Sound"]		 		= Sound;
			dic["AutoUseWing"]	 		= AutoUseWing;
			dic["InviteCode"]			= InviteCode;
			dic["ShowGainWingPopup"]	= ShowGainWingPopup;
			dic["GainWingDate"]			= GainWingDate;
			dic["InviteeFlag"]			= InviteeFlag;
			dic["HandoverLock"]			= HandoverLock;
			dic["HandoverCode"]			= HandoverCode;
			dic["InvitedCount"]			= InvitedCount;
			dic["SuccessRequestDate"]	= SuccessRequestDate;
			dic["LastInvitedCount"]		= LastInvitedCount;
			dic["PresentButtonStatus"]	= PresentButtonStatus;
			dic["PresentHistoryCount"]	= PresentHistoryCount;
			// AppVersion is written for the current app, but setDictionaryObjects does not read it
			// back.
			dic["AppVersion"]			= ApplicationInfo.AppVersion;
			dic["FontNumOfLine"]		= FontNumOfLine;
			dic["FontInterval"]			= FontInterval;
			dic["Language"]				= language;
			dic["LoginBounus"]			= LoginBounus;
			return dic;
		}

		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			if (dic.ContainsKey("UserID"))
			{
				UserID		    = dic["UserID"].ToInt();
			}
			
			if (dic.ContainsKey("InviteCode"))
			{
				// "as string" gives null when the stored value is not a string.
				InviteCode      = dic["InviteCode"] as string;
			}
			
			if (dic.ContainsKey("Sound"))
			{
				Sound		    = dic["Sound"].ToBool();
			}
			
			
			if (dic.ContainsKey("AutoUseWing"))
			{
				AutoUseWing		= dic["AutoUseWing"].ToBool();
			}
			
			if (dic.ContainsKey("ShowGainWingPopup"))
			{
				ShowGainWingPopup = dic["ShowGainWingPopup"].ToBool();
			}
			
			if (dic.ContainsKey("GainWingDate"))
			{
				GainWingDate    = dic["GainWingDate"] as string;
			}
			
			if (dic.ContainsKey("InviteeFlag"))
			{
				InviteeFlag		= dic["InviteeFlag"].ToBool();
			}
			
			if (dic.ContainsKey("HandoverLock"))
			{
				HandoverLock	= dic["HandoverLock"].ToBool();
			}			
			
			if (dic.ContainsKey("HandoverCode"))
			{
				HandoverCode	= dic["HandoverCode"] as string;
			}
			
			if (dic.ContainsKey("InvitedCount"))
			{
				InvitedCount	= dic["InvitedCount"].ToInt();
			}
			
			if (dic.ContainsKey("SuccessRequestDate"))
			{
				SuccessRequestDate	= dic["SuccessRequestDate"] as string;
			}
			
			if (dic.ContainsKey("LastInvitedCount"))
			{
				LastInvitedCount	= dic["LastInvitedCount"].ToInt();
			}
			
			if (dic.ContainsKey("PresentButtonStatus"))
			{
				PresentButtonStatus	= dic["PresentButtonStatus"].ToInt();
			}
			
			if (dic.ContainsKey("PresentHistoryCount"))
			{
				PresentHistoryCount	= dic["PresentHistoryCount"].ToInt();
			}
			
			if (dic.ContainsKey("FontNumOfLine"))
			{
				FontNumOfLine = dic["FontNumOfLine"].ToInt();
			}
			
			if (dic.ContainsKey("FontInterval"))
			{
				FontInterval  = dic["FontInterval"].ToFloat();
			}
			
			if (dic.ContainsKey("Language"))
			{
				language	= dic["Language"].ToInt();
			}
			
			
			if (dic.ContainsKey("LoginBounus"))
			{
				LoginBounus	= dic["LoginBounus"].ToInt();
			}
			
		}
		/// <summary>
		/// サウンドのオンオフ
		/// </summary>
		public void setSound( bool isON )
		{
			Sound = isON;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 翼の自動使用を切り替える.
		/// </summary>
		/// <param name="isAuto">If set to <c>true</c> is auto.</param>
		public void setAutoUseWing(bool isAuto) 
		{
			AutoUseWing = isAuto;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 1日1翼獲得完了フラグの設定
		/// </summary>
		public void SetGainDailyWingFlag(string gDate = "")
		{
			ShowGainWingPopup = true;
			// The default empty argument keeps the previously stored date.
			if (gDate.Length > 0)
			{
				GainWingDate = gDate;
			}
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 1日1翼獲得完了フラグを消化する
		/// </summary>
		public void ConsumeGainDailyWingFlag()
		{
			ShowGainWingPopup = false;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 引き継ぎロックをONにするメソッド
		/// </summary>
		public void HandoverLockON()
		{
			HandoverLock = true;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 引き継ぎロックをOFFにするメソッド
		/// </summary>
		public void HandoverLockOFF()
		{
			HandoverLock = false;
			DataManager.GetDataManager().WriteSaveData();
		}	

		/// <summary>
		/// 引き継ぎコードの保存
		/// </summary>
		/// <param name='code'>
		/// Code.
		/// </param>
		public void SetHandoverCode(string code)
		{
			// Null becomes an empty string, so the saved value is never null.
			if (string.IsNullOrEmpty(code)) 
			{
				HandoverCode = string.Empty;
			} 
			else 
			{
				HandoverCode = code;
			}
			
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// フォントの表示行数をセーブデータに保存
		/// </summary>
		/// <param name='numOfLine'>
		/// NumOfLine.
		/// </param>
		public void SetFontNumOfLine( int numOfLine )
		{
			// Saves only when the value changes, avoiding a write on every call.
			if( FontNumOfLine != numOfLine )
			{
				FontNumOfLine = numOfLine;
				DataManager.GetDataManager().WriteSaveData();
			}
		}
		
		/// <summary>
		/// フォントの行間値（インターバル）をセーブデータに保存
		/// </summary>
		/// <param name='interval'>
		/// Interval.
		/// </param>
		public void SetFontInterval( float interval )
		{
			// Exact float comparison, so any change at all triggers a save.
			if( FontInterval != interval )
			{
				FontInterval = interval;
				DataManager.GetDataManager().WriteSaveData();
			}
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Obnedor.SystemSaveData"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="Obnedor.SystemSaveData"/>.
		/// </returns>
		public override string ToString()
		{
			return string.Format("[SystemSaveData: UserID={0}, InviteCode={1}, Sound={2}, AutoUseWing={3}, ShowGainWingPopup={4}, InviteeFlag={5}]",  
			                     UserID, InviteCode, Sound, AutoUseWing, ShowGainWingPopup, InviteeFlag);
		}
		
		/// <summary>
		/// 現在の時間を試合開始APIのリクエスト成功時刻に設定する
		/// </summary>
		public void SetNowTimeForForceGoTitle()
		{
			DateTime nowDateTime = DateTime.Now;
			// Invariant culture gives ten ASCII digits, which the substrings in isForceGoTitle
			// depend on.
			SuccessRequestDate = nowDateTime.ToString( "yyyyMMddHH", System.Globalization.CultureInfo.InvariantCulture );
			DeviceConsole.Log("SuccessRequestDate : " + SuccessRequestDate );
			DataManager.GetDataManager().WriteSaveData();			
		}
		
		/// <summary>
		/// タイトルへの強制遷移チェック（日跨ぎ）
		/// </summary>
		/// <returns><c>true</c>, if go title was ised, <c>false</c> otherwise.</returns>
		public bool isForceGoTitle()
		{
			// A missing or malformed stamp is replaced with the current time, so the first call
			// compares now against now and returns false.
			if ( SuccessRequestDate.Length != 10 )	// yyyyMMddHHは10文字
			{
				SetNowTimeForForceGoTitle();		//	初めてプレイした時用
			}
			
			DateTime nowDateTime = DateTime.Now;
			
			// Splits the stamp into a yyyyMMdd number for the day and HH for the hour.
			int savedDay       = SuccessRequestDate.Substring( 0, 8 ).ToInt();		// 保存時の日
			int savedTime      = SuccessRequestDate.Substring( 8, 2 ).ToInt();		// 保存時の時間
			int	nowDay         = nowDateTime.ToString( "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture ).ToInt();			// 現在の日
			int nowTime        = nowDateTime.ToString( "HH", System.Globalization.CultureInfo.InvariantCulture ).ToInt();				// 現在の時間
			
			if ( savedDay != nowDay )	
			{
				// The current hour is counted from the start of the saved day. For example, saved
				// at 22:00 and now 05:00 the next day gives 29, which reaches 28 and returns true.
				// Saved at 22:00 and now 03:00 the next day gives 27, which returns false.
				nowTime	+=	24;	// 保存時とズレがある場合は、翌日の扱い（例：5/5日AM2:00 -> 24 + 2 時間扱い )
				// Two or more days later adds another 24, so the count is at least 48 and always
				// passes the cutoff.
				if ( nowDateTime.AddDays( -1 ).ToString( "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture ).ToInt() > savedDay ) nowTime += 24;	// 2日以上ズレている場合
			}
			
			// A stamp before 4:00 only needs the current count to reach 4. For example, saved at
			// 02:00 and now 04:00 the same day returns true.
			if ( savedTime < PassTimeForForceGoTitle )	// 4:00以下
			{
				if ( nowTime >= PassTimeForForceGoTitle)	// 4:00以上
				{
					return true;
				}
			}
			else
			{
				if ( nowTime >= (24 + PassTimeForForceGoTitle) )	// 翌日の4:00以上
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// プレゼントボタンの状態を更新し、プレゼントボタンの状態を戻す
		/// </summary>
		/// <returns>The present button status.</returns>
		public int GetPresentButtonStatus()
		{
			// 招待した人数が変化しているか判定し、新しい履歴があれば、プレゼントボタンの状態を点滅にする
			if ( LastInvitedCount / 10 < InvitedCount / 10 )
			{
				// Integer division makes this fire only when InvitedCount crosses a multiple of
				// 10. For example, 9 to 10 fires, but 11 to 19 does not. The ones digit becomes 1
				// and the tens digit is kept, so 13 becomes 11 and 0 becomes 1.
				PresentButtonStatus = 1 + PresentButtonStatus / 10 * 10;	// 点滅+currentページ位置を維持
				LastInvitedCount    = InvitedCount;
				DataManager.GetDataManager().WriteSaveData();
			}
			
			return PresentButtonStatus;
		}
		
		/// <summary>
		/// プレゼントポップアップ開いた状態にする（プレゼントボタンの状態を更新）
		/// </summary>
		public void SetPresentPopupOpenedStatus()
		{
			// A zero status, meaning hidden, is left unchanged. Otherwise the status is set to
			// tens digit 1 with status 2.
			if ( PresentButtonStatus != 0 )	// プレゼントボタンが表示されている場合
			{
				PresentButtonStatus = 12;
				DataManager.GetDataManager().WriteSaveData();
			}
		}
		
		/// <summary>
		/// プレゼントポップアップを閉じた状態にする（プレゼントボタンの状態を更新）
		/// </summary>
		public void SetPresentButtonPushedStatus()
		{
			if ( PresentButtonStatus != 0 )	// プレゼントボタンが表示されている場合
			{
				// Same guard as above, but the status is set to 3 with tens digit 1.
				PresentButtonStatus = 13;
				DataManager.GetDataManager().WriteSaveData();
			}
		}
		
		/// <summary>
		/// プレゼントの履歴最大idを更新
		/// </summary>
		public void SetPresentHistoryCount( int iCount )
		{
			// Keeps the largest value seen. This does not save; the value is persisted with the
			// next WriteSaveData.
			if ( iCount > PresentHistoryCount )
			{
				PresentHistoryCount = iCount;
			}
		}
		
		/// <summary>
		/// プレゼントの履歴が更新されているかを取得
		/// </summary>
		public bool isPresentHistoryUpdate( int iCount )
		{
			// Reports an update only for a value strictly above the stored maximum, so an equal
			// value returns false.
			if ( iCount > PresentHistoryCount )
			{
				return true;
			}
			
			return false;
		}
		
		public void SetLoginBouns( int i ) 
        {
            LoginBounus = i;
            // The login bonus is saved at once, unlike system_lock_level below.
            DataManager.GetDataManager().WriteSaveData();
        }
		
		public void SetSystemLevel( int i) 
        {
            // Changes only the in-memory value; it is not saved.
            system_lock_level = i;
        }
	}
}
