/*
 * Loading screen that restarts the background download when the scene wakes and shows its
 * progress. When the download starts, isBackDLStarted is set and Update begins polling BackDL each
 * frame. It turns the download counters into a completion rate for the popup and turns the
 * download status into flags. Finish goes to TopMenu, while full storage and errors show a popup
 * that leads back to Title. isPopup keeps each error popup from being created again on later
 * frames.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Obnedor
{
	public class GameMainWaitManager : SceneBase
	{
		[SerializeField]	private NowLoadingPopup	nowLoadingPopup;

		private			BackDL					bdl;
		private			int						initialDownloadCount;
		private			int						totalDownloadCount;
		private			bool					isStart;
		private			bool					isLoadingFinish;
		private			bool					isBackDLStarted;
		private			bool					isCapacityFull;
		private			bool					isError;
		private			bool					isPopup;

		protected override void OnAwake()
		{
			bdl = commonManager.GetOptionManager<BackDL>();
			bdl.StopAndStartDownload( Aspect.isOverFULLHDbyWidth(), false, 6, ()=>{isBackDLStarted=true;} );

			nowLoadingPopup.SetCompleteRate( 0.0f );
		}
		private IEnumerator Start()
		{
			DeviceConsole.Log( "in GameWait" );
			yield return StartCoroutine( FadeIn() );

			if( bdl.Status == BackDL.STATUS.Loading )		DeviceConsole.Log( "Loading" );
			else if( bdl.Status == BackDL.STATUS.Success )	DeviceConsole.Log( "Load Success" );
			else if( bdl.Status == BackDL.STATUS.ErrorEnd )	DeviceConsole.Log( "Load Error End" );

		}

		/// <summary>
		/// Nothing happens until the download-start callback has fired. Finish is checked before
		/// capacity and error, so it takes priority.
		/// </summary>
		void Update()
		{
			if( !isBackDLStarted )return;
			
			if( isLoadingFinish ){
				SceneChange( "TopMenu", FadeType.Normal );
				return;
			}
			if( isCapacityFull ){
				PopupFullCapacityError();
				return;
			}
			if( isError ){
				PopupDownloadError();
				return;
			}

			float t = 0;
			if( bdl.totalDownloadCount > 0 ){

				// The counters are captured on the first frame with downloads pending. For
				// example, eternalCount 40 with 60 pending gives initial 40 and total 100; later
				// eternalCount 70 gives t = 30 / 60 = 0.5.
				if( !isStart ){
					//カウンターがスタートした時の、値を覚える
					isStart = true;
					initialDownloadCount 	= bdl.eternalCount;
					totalDownloadCount 		= bdl.eternalCount + bdl.totalDownloadCount;

				}else{
					t = (float)( bdl.eternalCount - initialDownloadCount) / (float)( totalDownloadCount - initialDownloadCount);
				}
			
			}else if( isStart ){
				//カウンターが一周して、0に戻った
				t = (float)( bdl.eternalCount - initialDownloadCount) / (float)( totalDownloadCount - initialDownloadCount);
			}

			nowLoadingPopup.SetCompleteRate( t );


			BackDL.STATUS status = bdl.Status;
			switch( status ){
			case BackDL.STATUS.ErrorEnd:
				// An error end while BackDL still reports loading counts as an error. Otherwise it
				// is treated as finished, and the bar is set to full.
				if( bdl.IsLoading() ){
					isError = true;
				}else{
					isLoadingFinish = true;
					nowLoadingPopup.SetCompleteRate( 1.0f );
				}
				break;
			case BackDL.STATUS.FullCapacity:
				isCapacityFull = true;
				break;
			case BackDL.STATUS.Loading:
				break;
			case BackDL.STATUS.Success:
				isLoadingFinish = true;
				nowLoadingPopup.SetCompleteRate( 1.0f );
				break;
			case BackDL.STATUS.Non:
				break;
			}


		}
		
		private void PopupFullCapacityError()
		{
			if( isPopup ) return;
			isPopup = true;

			TwoButtonPopup pop = TwoButtonPopup.Create();
			pop.SetTexts( "錯誤", "終端的容量已滿無法保存資料\n請在確認空餘容量後再次嘗試" );
			pop.SetButtonLeft( "返回", OnPopupOK );
		}

		private void PopupDownloadError()
		{
			if( isPopup ) return;
			isPopup = true;

			TwoButtonPopup pop = TwoButtonPopup.Create();
			
			pop.SetTexts( "錯誤", "發生了通信錯誤\n請在通信安定的狀態下再次嘗試" );
			pop.SetButtonLeft( "返回", OnPopupOK );
		}

		public void OnPopupOK(){
			SceneChange( "Title", FadeType.Normal );
		}



	}
}
