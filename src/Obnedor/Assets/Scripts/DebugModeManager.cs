/*
 * A debug screen that lets a tester jump to a chapter, wipe user data or cached downloads, force a
 * resource download, trigger wing and crystal use, and push edited wing and crystal counts to the
 * server. Start fills the input fields from the shared DataManager. Update refills any emptied
 * field that is not being edited. OnClickStatusSubmit sends only the values that differ from the
 * local limiter items, applies the server response, saves it and calls SetUserInfo to refresh the
 * fields. Scene moves all go through SceneChange from SceneBase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Obnedor
{
	public class DebugModeManager : SceneBase
	{
		[SerializeField] private UIInput		JumpChapter;
		[SerializeField] private UILabel		InfoText;
		[SerializeField] private UIInput		wing;
		[SerializeField] private UIInput		crystal;

		private DataManager dataManager;
		protected override void OnAwake()
		{
			dataManager = DataManager.GetDataManager();
		}

		/// <summary>
		/// The chapter field starts with the autosave's script filename, so jumping without editing
		/// restarts the current script from the top.
		/// </summary>
		private IEnumerator Start()
		{
			JumpChapter.value = dataManager.autoSaveData.Filename;
			SetUserInfo();
			yield return StartCoroutine( FadeIn() );
		}



		/// <summary>
		/// An emptied field is refilled from the current counts only while it is not focused, so
		/// the tester can clear it and type a new value.
		/// </summary>
		void Update()
		{
			if( !wing.isSelected && string.IsNullOrEmpty( wing.value ))
			{
				wing.value = dataManager.limiterItems.StockWingNum.ToString();
			}
			if( !crystal.isSelected && string.IsNullOrEmpty( crystal.value ))
			{
				crystal.value = dataManager.limiterItems.CrystalNum.ToString();
			}
		}




		public void Return()
		{
			SceneChange( "Title", FadeType.Now_Now );
		}


		/// <summary>
		/// An empty field aborts the jump. Otherwise the autosave is rewritten to chapter 1,
		/// paragraph 0 at the typed script, keeping the existing flags. The branches then send the
		/// game to GameMainWait if the minimum data set exists, to DataDL if a minimum set is
		/// required and chapter 1 is not downloaded, and straight to GameMain otherwise.
		/// </summary>
		public void OnChapterJump()
		{
			if( string.IsNullOrEmpty( JumpChapter.value ))
			{
				return;
			}

			int topChapter = 1;
			int topParagrah = 0;
			dataManager.autoSaveData.setSavePosition( topChapter, topParagrah, JumpChapter.value, 0, string.Empty, string.Empty, dataManager.autoSaveData.Flags );

			if( BackDL.haveMinimunDataSet() )
			{
				SceneChange( "GameMainWait", FadeType.Now_Now );
			}
			else if( dataManager.gameRootData.IsRequireMinimumSet() && !BackDL.hasChapter( dataManager.autoSaveData.Chapter ))
			{
				// DataDL reads this entry to know which scene to return to after downloading.
				dataManager.nextSceneParam[ "SceneFrom" ] = "GameMain";
				SceneChange( "DataDL", FadeType.Now_Now );
			}
			else
			{
				SceneChange( "GameMain", FadeType.Now_Now );
			}
		}



		/// <summary>
		/// The app quits right after the reset, so no scene continues with the cleared parameters
		/// or the old UUID.
		/// </summary>
		public void DeleteUser()
		{
			//全データ消去
			dataManager.DeleteParameters();
			MobaFramework.ResetUUID();
			Application.Quit(); //アプリ自体を終了させる。
		}


		/// <summary>
		/// The resource version info is reset first so that the next launch sees no downloaded
		/// resources, and then everything under the temporary cache path is removed. The cache root
		/// directory itself is kept.
		/// </summary>
		public void DeleteUserData()
		{
			ApplicationInfo.ResourceVersion = "0.0.0";
			ApplicationInfo.ResourceFiles   = "resource_files";
			ApplicationInfo.ResourceManagingSystemVersion = "0.0.0";

			//サブフォルダ以下を消去。
			string[] files = Directory.GetFiles( Application.temporaryCachePath, "*", SearchOption.AllDirectories );
			foreach (string f in files)
			{
				DeviceConsole.Log( "DeleteFile : "+ f );
				File.Delete( f );
			}
			
			//残ったディレクトリ以下を消去。
			string[] dirs = Directory.GetDirectories( Application.temporaryCachePath, "*", SearchOption.AllDirectories );
			// Longer paths are deleted first so that each subdirectory goes before its parent;
			// Directory.Delete without the recursive flag only removes empty directories. For
			// example, "cache/a/b" is removed before "cache/a".
			System.Array.Sort( dirs, (x, y) => y.Length - x.Length );
			foreach (string d in dirs) 
			{
				DeviceConsole.Log( "DeleteDir : "+ d );
				Directory.Delete( d );
			}
		}



		/// <summary>
		/// The member id and UUID are shown only when not running on a Windows or macOS player or
		/// editor. The wing and crystal fields are overwritten on every call, which is why it runs
		/// again after a successful status submit.
		/// </summary>
		public void SetUserInfo()
		{
			if( 	Application.platform != RuntimePlatform.WindowsPlayer
				&&	Application.platform != RuntimePlatform.WindowsEditor
				&&	Application.platform != RuntimePlatform.OSXPlayer
				&&	Application.platform != RuntimePlatform.OSXEditor )
			{
				//member_id , uuid
				string text = string.Empty;
				text += "member id:"+ dataManager.systemSaveData.UserID +"\n";
				text += "UUID:"		+ MobaFramework.GetUUID() +"\n";
				InfoText.text = text;
			}
			wing.value = dataManager.limiterItems.StockWingNum.ToString();
			crystal.value = dataManager.limiterItems.CrystalNum.ToString();
		}

		public void ForceDataDL()
		{
			BackDL bdl = CommonManager.GetInstance().GetOptionManager<BackDL>();
			// The download is started before the scene change so that DataDL finds it already
			// running.
			bdl.StartDownload( Aspect.isOverFULLHDbyWidth(), true, 6 );

			SceneChange( "DataDL", FadeType.Now_Now );
		}

		public void UsePocketWing()
		{
			// The item is only consumed when at least one wing is available.
			if( dataManager.limiterItems.WingNum > 0 )
			{
				dataManager.UsePocketWing();
			}
		}

		public void UsePocketWingError()
		{
			dataManager.CreateQueue( ItemConsumeQueue.QueueType.pocket_wing );
		}

		public void Indicator_show()
		{
			Indicator.Show( 20.0f );
		}

		/// <summary>
		/// Runs as a coroutine, so it must be started with StartCoroutine from the UI. The
		/// indicator is stopped whatever the response is, and the popup offering a return to
		/// TopMenu appears only on response code "2000".
		/// </summary>
		public IEnumerator LoginBonus()
		{
			Indicator.Show( 30.0f );

			var request = MFRequest.AttachRequest( this.gameObject );
			yield return StartCoroutine( request.StartRequest( "debug_cleardaily", string.Empty, MFRequest.ConnectionMode.Normal ) );

			Indicator.Stop();

			if( request.requestData.responseCode == "2000" )
			{
				TwoButtonPopup pop = TwoButtonPopup.Create();
				pop.SetTexts( "通知", "已過了1日\n為了確認金羽毛的補充，將返回標題畫面" );
				pop.SetButtonLeft( "是的", ()=>{
					SceneChange( "TopMenu", FadeType.Now_Now );
				});
				pop.SetButtonRight( "不", ()=>{} );
			}
		}

		/// <summary>
		/// If the offer SDK is not yet initialized, it is initialized first behind an indicator,
		/// and the offers are shown only when initialization reports success.
		/// </summary>
		public void Tapjoy()
		{
			if( commonManager.isTapjoyInit() )
			{
				commonManager.TapjoyShowOffers(null);
			}
			else{
				Indicator.Show( 30.0f );
				commonManager.TapjoyInit( (bool isInit)=>{
					Indicator.Stop();
					if( isInit ){
						commonManager.TapjoyShowOffers(null);
					}
				});
			}
		}

		/// <summary>
		/// The query string holds only the values that changed. For example, if crystals go from 10
		/// to 25 and wings are unchanged, param is "&amp;crystal=25". If nothing changed, no
		/// request is sent.
		/// </summary>
		public IEnumerator OnClickStatusSubmit()
		{
			string param = string.Empty;
			int crystal_num		= crystal.value.ToInt();
			int stock_num		= wing.value.ToInt();

			if( dataManager.limiterItems.CrystalNum != crystal_num ){
				param += string.Format( "&crystal={0}", crystal_num );
			}

			if( dataManager.limiterItems.StockWingNum != stock_num ){
				param += string.Format( "&wing={0}", stock_num );
			}

			if( param.Equals( string.Empty ) ) yield break;

			Indicator.Show( 30.0f );
			var request = MFRequest.AttachRequest( this.gameObject );
			yield return StartCoroutine( request.StartRequest( "debug_status", param, MFRequest.ConnectionMode.Normal ) );

			Indicator.Stop();

			if( request.requestData.responseCode == "2000" )
			{
				// The response data is converted into user data and stored locally before
				// WriteSaveData persists it, so the refreshed fields show the server's values.
				var dic = ObnedorTools.ToSimpleDictionary( request.requestData.data );
				var userdata = new APIUserDataResult( dic );
				yield return StartCoroutine( dataManager.SetDataFromAPIResult( userdata ) );
				dataManager.WriteSaveData();

				SetUserInfo();

				TwoButtonPopup pop = TwoButtonPopup.Create();
				pop.SetTexts( "通知", "update server data." );
				pop.SetButtonLeft( "OK", ()=>{} );
			}
		}
	}
}
