/*
 * Runs the data download screen. Start fades in and asks the BackDL option manager to restart its
 * background download. Update then drives the progress bar, rotating tips and the end state.
 * Update does nothing until the download's start callback sets isBackDLStarted. On success, the
 * bar is filled, and on the next frame the scene changes to the one named by the SceneFrom
 * parameter, or TopMenu. Errors show a one-time popup whose button returns to TopMenu.
 */
using UnityEngine;
using System;
using System.Collections;
using Obnedor;
using System.Collections.Generic;

namespace Obnedor
{
	public class DataDLManager : SceneBase
	{
	    public const string SystemVersion = "1.0.0";
		private MFRequest request;
		private int totalDownloadCount;		// ダウンロードすべき総数
		private int downloadCount;			// ダウンロードされた数
		private bool isLoading;
		private string beforeVersion;
		[SerializeField] NowLoadingPopup nowLoadingPopup;
		public bool isFinished { get;private set; }
		private BackDL bdl;
		bool bFinish = false;
		private bool isStart = false;
		private int initialDownloadCount = 0;
		bool isBackDLStarted = false;

		/// <summary>
		/// Starts at 9 so the first tip appears about one second after downloading begins, then
		/// every 10 seconds.
		/// </summary>
		private float StockTime = 9f;	// コメント出力時間
		/// <summary>
		/// Index of the tip last shown, -1 so that any first pick is accepted.
		/// </summary>
		private int iLastComment = -1;

		private int LastCount = 0;
		private bool isLoadingFinish = false;

		List<string> comment = null;
		
		IEnumerator Start()
		{
			nowLoadingPopup.SetCompleteRate(0f);

			yield return StartCoroutine (FadeIn ());
			
			bdl = commonManager.GetOptionManager<BackDL>();
			Debug.Log("awake on DataDLManager");
			
			ContinueData savedata = DataManager.GetDataManager ().autoSaveData;
			// The download is keyed to the chapter computed from the autosave's chapter and
			// sub-chapter.
			int loadChapter = GameRootData.NextLoadChapter (savedata.Chapter , savedata.SubChapter);
			bdl.StopAndStartDownload(
				Aspect.isOverFULLHDbyWidth(),
				false,
				6,
				loadChapter,
				()=>
				{
					Debug.Log("start back dl");
					isBackDLStarted = true;
				});
		}
		
		void Update()
		{
			if(!isBackDLStarted)
			{
				return;
			}

			// ロード完了
			if (isLoadingFinish) {
				Dictionary<string, object> nextSceneParam = DataManager.GetDataManager ().nextSceneParam;
				string sceneFrom = string.Empty;
				if (nextSceneParam.ContainsKey ("SceneFrom"))
				{
					sceneFrom = nextSceneParam ["SceneFrom"].ToString ();
					}
				else
				{
					// とりあえずデフォはTopMenu(デバッグシーンの時)
					sceneFrom = "TopMenu";
	
					}
				// The key is removed so a later visit does not reuse an old origin.
				nextSceneParam.Remove("SceneFrom");
				SceneChange (sceneFrom, FadeType.Normal);
				return;
				}

			// タイマー加算
			StockTime += Time.deltaTime;

			if(bdl != null)
			{
				float setBar = 0f;

				// On the first frame with work remaining, the current eternalCount is saved as the
				// baseline, and the target is baseline plus remaining; later frames show progress
				// against them. For example, baseline 40 with 10 remaining gives target 50, and
				// eternalCount 45 then gives 5/10 = 0.5.
				if(bdl.totalDownloadCount > 0)
				{
					if(!isStart)
					{
						isStart = true;
						initialDownloadCount = bdl.eternalCount;
						totalDownloadCount = bdl.eternalCount + bdl.totalDownloadCount;
					}
					else
					{
						setBar = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount-initialDownloadCount);
					}
				}
				else if(isStart)
				{
					setBar = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount-initialDownloadCount);
				}
				nowLoadingPopup.SetCompleteRate(setBar);

				// コメント切り替え
				if(StockTime >= 10f)
				{
					// Subtracting rather than zeroing keeps the overshoot, so tips stay on a
					// steady 10-second rhythm.
					StockTime -= 10f;
					if(comment == null)
					{
						comment = new List<string> ();
						comment.Add ("金羽毛將會在凌晨4點恢復\n請等待早晨來臨…");
						comment.Add ("招待朋友來領取金羽毛和藍寶石吧。請移動到首頁畫面的招待。");
						comment.Add ("在章節移動畫面有可移動到過去閱讀過的地方的按鈕。");
						comment.Add ("藍寶石和金羽毛可在Shop購入。歡迎隨時光臨");
						comment.Add ("每日補充的金羽毛只能存到5根。請用完吧");
						comment.Add ("大量購入金羽毛將有優惠。但是，也能夠個別購入。");
						comment.Add ("如果要購入藍寶石的話，和口袋中的金羽毛一同購入較為優惠。請計畫好購買");
						comment.Add ("能夠將使用金羽毛時的確認功能開啟。");
						comment.Add ("十分抱歉添麻煩了 目前正在讀取中");
						}
					int iW00;
					while(true)
					{
						// Redraws until the index differs from the previous one, so the same tip
						// is not shown twice in a row.
						iW00 = (int)ObnedorTools.random10000(comment.Count);
						if(iW00 != iLastComment)
						{
							iLastComment = iW00;
							break;
						}
						}
					nowLoadingPopup.SetComment(comment[iLastComment]);
					}

				// While Loading, the checks stop here. bFinish makes each end status act only
				// once, though the bar and tips keep updating on later frames.
				if(bdl.Status == BackDL.STATUS.Loading)
				{
					// 継続中なのでギブ
					return;
				}
				else if(bdl.Status == BackDL.STATUS.ErrorEnd)
				{
					if(!bFinish)
					    PopupNetConnectionError();
					bFinish = true;
				}
				else if(bdl.Status == BackDL.STATUS.FullCapacity)
				{
					if(!bFinish)
						PopupFullCapacityError();
					bFinish = true;
				}
				else if(bdl.Status == BackDL.STATUS.Success)
				{
					if(!bFinish)
					{
						nowLoadingPopup.SetCompleteRate(1f);
						isLoadingFinish = true;
					}
					bFinish = true;
				}

			}
		}
		private void PopupNetConnectionError()
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("錯誤",
				"發生了通信錯誤\n請在通信安定的狀態下再次嘗試"
				);
			dialog.SetButtonLeft("返回", OnPopupOK);
		}
		
		private void PopupFullCapacityError()
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("錯誤",
				"終端的容量已滿無法保存資料\n請在確認空餘容量後再次嘗試"
				);
			dialog.SetButtonLeft("返回", OnPopupOK);
		}
		
		/// <summary>
		/// Both error popups route here, so a failed download returns to TopMenu rather than to
		/// SceneFrom.
		/// </summary>
		public void OnPopupOK()
		{
			SceneChange("TopMenu", FadeType.Normal);
		}


	}
}
