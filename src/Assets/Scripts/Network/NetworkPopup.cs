/*
 * Static helpers that check flags in the system save data and show either the daily golden-wing
 * notice or the forced return-to-title notice. Each returns true when it showed something, so a
 * caller can tell that a popup is now open.
 */
using UnityEngine;
using Obnedor;

public class NetworkPopup  {

	/// <summary>
	/// 金羽を得たダイアログを表示する。
	/// </summary>
	public static bool ShowGainDailyWing()
	{
		DeviceConsole.Log ("CheckShowGainDailyWing");
		
		DataManager dataManager = DataManager.GetDataManager ();

		// アプリ起動無視で日を超えたときとクエリのフラグ。
		if (dataManager.systemSaveData.ShowGainWingPopup) {
			DeviceConsole.Log ("ShowGainDailyWing:true");

			// ログインボーナスがあればそのポップアップを出す
			if(dataManager.systemSaveData.LoginBounus >= 0)
			{
				ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/LoginBonus",CommonManager.GetInstance().popupRoot);
			}
			else
			{
				// フラグを消化
				dataManager.systemSaveData.ConsumeGainDailyWingFlag();

				// ポップアップを出す
				TwoButtonPopup dialog = TwoButtonPopup.Create();
				dialog.SetTexts("通知",
					"今日的金羽毛補充了"
					);
				// The forced-title time is recorded only when OK is pressed.
				dialog.SetButtonRight ( "OK" , () => {
					// 金羽を得ていたらその時刻を更新する。
					dataManager.systemSaveData.SetNowTimeForForceGoTitle();
				});
			}
			return true;
		}
		
		return false;
	}

	//! サーバーアクセス強制のダイアログを表示する。
	public static bool ShowForceServerAccess()
	{
		// The Windows player never shows the forced return.
		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return false;
		}

		DataManager dataManager = DataManager.GetDataManager ();
		
		if (dataManager.systemSaveData.isForceGoTitle ()) {
			// ポップアップを出す
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"已過了1日\n為了確認金羽毛的補充，將返回標題畫面"
				);
			// Pressing OK records the current time, then switches to Title if a SceneBase exists.
			dialog.SetButtonRight ( "OK" , () => {
				// 記録を進める
				dataManager.systemSaveData.SetNowTimeForForceGoTitle();
				
				// シーンチェンジ
				SceneBase sceneBase = ObnedorTools.FindObject<SceneBase>();
				if (sceneBase != null)
				{
					sceneBase.SceneChange ("Title", FadeType.Normal);
				}
			});
			return true;
		} else {
			return false;
		}
		
	}
}
