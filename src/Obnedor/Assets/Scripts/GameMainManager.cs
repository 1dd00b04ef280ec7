/*
 * Runs the scenario play scene. It passes the saved progress into the scenario engine, starts the
 * engine from either downloaded or bundled resources, and handles the callbacks the engine raises.
 * Start copies GameRootData and the autosave into SaveData, picks a resource location and then
 * calls StartEngine, which hooks script changes and the upward flick. Update watches skip and
 * touch-wait state to hide the loading UI, show the network popup and auto-advance text.
 * OnSaveDataUpdate writes engine progress back into DataManager. OnExternalCommand maps engine
 * commands to title returns, download waits, review prompts and read counts. The shared isPopup
 * flag keeps the back log, the menu and the network popup from opening over each other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ScenarioEngine;

namespace Obnedor
{
	public class GameMainManager : SceneBase
	{
		private const int EPISODE_CRYSTAL = 2;

		[SerializeField]	private Layer							NowLoading;

		[SerializeField]	private ScenarioEngine.ScenarioEngine	scenarioEngine;
		[SerializeField]	private UILabel							ForceDLtext;
		[SerializeField]	private UILabel							Threadtext;
		[SerializeField]	private UILabel							TextSkipToggle;
		[SerializeField]	private UIPanel							panel;

		private DataManager			dataManager;
		private MenuMusicplayer		MMP;
		private bool				isForcePopup;
		private BackDL				bdl;
		private bool				isReadButtonOn;
		private bool				isDispatch;
		/// <summary>
		/// Starts true so that the first non-skipping frame after the engine starts hides the
		/// loading layer and the indicator that Start showed.
		/// </summary>
		private bool				bLastSkip = true;

		// property ----
		public bool isPopup = false;
		// --------------

		protected override void OnAwake()
		{
			dataManager 		= DataManager.GetDataManager();
			MMP					= commonManager.GetOptionManager<MenuMusicplayer>();
			// Menu music is paused for the scene and resumed in OnDestroy.
			MMP.Stop();

			bdl					= commonManager.GetOptionManager<BackDL>();
		}

		void SetResourceFolder( Setting.DataLocation location ){
			SetResourceFolder(location,null);
		}

		/// <summary>
		/// Setting.location must be set before ResourceManager.Initialize so that the
		/// reinitialization reads from the new location. The callback runs only after
		/// initialization finishes.
		/// </summary>
		void SetResourceFolder( Setting.DataLocation location, System.Action callback ){
			Setting.location = location;
			ResourceManager.Initialize(()=>{
				Debugger.Log("re initialize resource manager. location is",location);
				if( callback != null ){
					callback();
				}
			});
		}

		/// <summary>
		/// Waits frame by frame until the restore popup reports it is finished, then destroys it.
		/// </summary>
		public IEnumerator RestoreData(){
			RestorePopup RP = RestorePopup.Create( this.gameObject, true, false, false );
			while( !RP.isFinish() ) yield return null;
			RP.DestroyObject();
		}

		private IEnumerator Start()
		{
			dataManager				= DataManager.GetDataManager();
			GameRootData	system	= dataManager.gameRootData;
			ContinueData 	autosave= dataManager.autoSaveData;

			Setting.text.useLanguage = dataManager.systemSaveData.language;

			Debugger.Log("location",Setting.location);

			// The engine's own system and autosave slots are filled from DataManager inside the
			// init callback, so the engine starts from the stored chapter, paragraph, page and
			// flags instead of its own save.
			scenarioEngine.Initialize("default", "{\"dummykey\":\"don't save\"}", ()=>{

				SaveData.System system2 	= SaveData.system;
				system2.chapter 			= system.TopChapter;
				system2.paragraph 			= system.TopParagraph;
				system2.flags				= system.Flags;
				SaveData.Autosave autosave2	= SaveData.autosave;
				autosave2.chapter			= autosave.Chapter;
				autosave2.paragraph			= autosave.SubChapter;
				autosave2.script			= autosave.Filename;
				autosave2.title				= autosave.LastText;
				autosave2.page				= autosave.Page;
				autosave2.time				= System.DateTime.Now.Ticks;
				autosave2.flags				= autosave.Flags;
				
				// The desktop local location starts directly. Otherwise, downloaded resources are
				// used when the minimum set or chapter 1 is present, and bundled application
				// resources are used when neither is.
				if( Setting.location == Setting.DataLocation.WindowsLocal ){
					StartEngine();

				}else if( BackDL.haveMinimunDataSet() || BackDL.hasChapter(1) ){
					Debugger.Log("scenario start from download resources");
					SetResourceFolder( Setting.DataLocation.PhoneDownload, ()=>{
						StartEngine();
					});

				}else{
					Debugger.Log("scenario start from application resources");
					SetResourceFolder( Setting.DataLocation.PhoneResource, ()=>{
						StartEngine();
					});
				}
				
			});

			// Shown before the engine runs; Update stops it on the first frame the actor is not
			// skipping.
			Indicator.Show( 30.0f );
			
			yield return StartCoroutine( FadeIn() );

			// Runs only after the fade-in has finished.
			yield return StartCoroutine( RestoreData() );
		}

		/// <summary>
		/// An absent history load becomes an empty list so that the back log always has a list to
		/// read. Starting the engine and registering the hooks are deferred through Utility.Delay.
		/// </summary>
		void StartEngine(){
			var list = dataManager.historyData.Load();
			if( list == null ){
				list = new List<History.Item>();
			}
			scenarioEngine.history.items = list;
			Utility.Delay( ()=>{
				scenarioEngine.StartEngine();
				// Before each NextScript command, the target script is checked, and if it still
				// needs downloading the scene moves to the download wait.
				scenarioEngine.actor.RegisterPrePlugin("NextScript",( o )=>{
					string def = o["def"];
					if( BackDL.isNeedDownloadFile( def ) ){
						ToWaitResourceDownload();
					}
				}, false);
				Flicker.Register( Flicker.Direction.Up, ()=>{
					BackLogButton();
				}, false);
			});
		}



		/// <summary>
		/// Leaves at once when the minimum data set is already present or a download is already
		/// loading.
		/// </summary>
		private void CheckAndStartResourceDownload( int chapter, int paragraph, string filename, int page ){
			//最低限必要なダウンロードが終了していたら、ダウンロードは開始しない
			if( BackDL.haveMinimunDataSet() ) {
				return;
			}
			
			BackDL.STATUS statusBDL = bdl.Status;
			//ダウンロード中は、ダウンロードは開始しない
			if( statusBDL == BackDL.STATUS.Loading ) {
				return;
			}

			bool isDownloadAllowed = false;
			if( isDownloadAllowed ){
				if( statusBDL == BackDL.STATUS.ErrorEnd || statusBDL == BackDL.STATUS.Non || statusBDL == BackDL.STATUS.Success ) {
					//ダウンロードを開始する
					//通信可能かどうかは、その時ダウンロードを開始した時に判定する
					bdl.StartDownload( Aspect.isOverFULLHDbyWidth(), false, 1 );
				}
			}
		}

		void Update()
		{
			if( scenarioEngine.hasStarted ){

				if( !scenarioEngine.actor.isSkip ){
					// Runs once on the frame skip mode ends, because bLastSkip holds the previous
					// frame's skip state.
					if( bLastSkip ){
						NowLoading.Deactivate();
						Indicator.Stop();
					}

					//メモリ実機、かつ警告ポップアップを表示し終わった時、である。
					if( 	Application.platform != RuntimePlatform.WindowsEditor
						&& 	Application.platform != RuntimePlatform.WindowsPlayer
						&& 	Application.platform != RuntimePlatform.OSXEditor
						&& 	Application.platform != RuntimePlatform.OSXPlayer
						&&	!isForcePopup
						&&	scenarioEngine.actor.isStopUntilTouch
						&&	!isPopup )
					{
						isPopup			= true;
						isForcePopup	= NetworkPopup.ShowForceServerAccess();
						if( !isForcePopup )isPopup	= false;
					}

					// Auto-read: while the read button is on and the engine waits for a touch, a
					// NoMove flick is sent after 0.5 seconds. isDispatch stops a new delay from
					// being queued every frame while one is pending.
					if( isReadButtonOn && scenarioEngine.actor.isStopUntilTouch && !isDispatch )
					{
						isDispatch = true;
						Utility.Delay( 0.5f, ()=>{
							isDispatch = false;
							Flicker.Dispatch( Flicker.Direction.NoMove );
						});
					}
				}
			}

			// Recorded at the end of the frame so that the check above compares against the
			// previous frame.
			if( scenarioEngine.hasStarted ){
				bLastSkip = scenarioEngine.actor.isSkip;
			}

		}

		/// <summary>
		/// Opens only while the engine waits for a touch and no other popup is open. The whole
		/// history becomes one string: each entry is "name:" on its own line when a name exists,
		/// then the text and a blank line, with a "----------" separator between entries but not
		/// after the last.
		/// </summary>
		public void BackLogButton()
		{
			Resources.UnloadUnusedAssets();
			
			if( !scenarioEngine.actor.isStopUntilTouch ){
				return;
			}
			if( isPopup ){
				return;
			}
			isPopup = true;

			History history	= scenarioEngine.history;
			Actor actor		= scenarioEngine.actor;

			var	o = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/BackLogPopup", scenarioEngine.transform.parent.gameObject);

			BackLogPopup bpc = o.GetComponent<BackLogPopup>();
			string text = string.Empty;
			for( int i=0; i<history.items.Count; i++ ){
				History.Item item = history.items[i];

				if( !string.IsNullOrEmpty( item.name ) ){
					text += item.name + ":\n";
				}
				text += item.text + "\n\n";
				if( i != history.items.Count-1 ){
					text += "----------\n\n";
				}
			}
			// Script analysis is stopped while the log is open; the close callback clears isPopup
			// and restarts analysis.
			actor.StopAnalyze();

			Vector4 vec = o.transform.GetComponentInChildren<UIPanel>().clipRange;
			o.transform.GetComponentInChildren<UIPanel>().clipRange = vec;
			float top = vec.z;

			// The second argument is the panel clip range's third component divided by the
			// lines-per-page setting plus one and floored. For example, 600 with numOfLine 4 gives
			// 120.
			bpc.SetLogText( text, Mathf.FloorToInt( top / ( Setting.text.numOfLine+1 )), (windowGameObject)=>{
				isPopup = false;
				actor.StartAnalyze();
			});
		}

		/// <summary>
		/// Saves before opening the menu, so the data is on disk while the menu is open. The menu
		/// title is the autosave script name stripped of its directory, extension and underscores.
		/// For example, "scenario/ch01_02.txt" becomes "(ch0102)". Separators found at index 0 are
		/// left in place because of the &gt; 0 checks.
		/// </summary>
		public void G_MenuButton()
		{
			Debugger.Log("touch menu button");
			Resources.UnloadUnusedAssets();

			if( !scenarioEngine.actor.isStopUntilTouch ){
				return;
			}
			if( isPopup ){
				return; 
			}
			isPopup = true;

			dataManager.WriteSaveData();

			var popup		= ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/GameMenuPopup", commonManager.popupRoot);
			GameMenuPopup gm = popup.GetComponent<GameMenuPopup>();
			gm.setGameMainObject( this.gameObject );
			gm.SetCancelCallback(()=>{
				isPopup = false;
			});

			string name = SaveData.autosave.script;
			int last = name.LastIndexOf('/');
			if( last > 0 ){
				name = name.Substring( last+1 );
			}
			last = name.LastIndexOf('.');
			if( last > 0 ){
				name = name.Substring( 0, last );
			}
			name = name.Replace("_","");
			gm.setText( "("+ name +")" );
		}

		public void ReadButtonOn(){
			isReadButtonOn = true;
		}

		public void ReadButtonOff(){
			isReadButtonOn = false;
		}
		
		public IEnumerator OnReload()
		{
			yield return StartCoroutine( FadeOut( FadeType.Normal_Now, "GameMain" ) );
		}

		/// <summary>
		/// Leaving the scene stops the background download, saves progress, resumes the menu music
		/// paused in OnAwake and clears any indicator.
		/// </summary>
		void OnDestroy(){
			bdl.Stop();
			dataManager.WriteSaveData();
			MMP.Play();
			Indicator.Stop();
		}

		/// <summary>
		/// Any engine exception shows a popup whose OK button returns to Title through whichever
		/// SceneBase is found.
		/// </summary>
		public void OnScenarioEngineException( ScenarioEngineException option ){
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>("Prefabs/Popup/TwoButtonPopup", commonManager.popupRoot);
			popup.SetTexts( "發生了內不錯誤", "請回到標題畫面" );
			popup.SetButtonLeft( "OK", ()=>{
				ObnedorTools.FindObject<SceneBase>().SceneChange( "Title", FadeType.Normal );
			});
		}

		/// <summary>
		/// Copies the engine's system and autosave state into DataManager every time the engine
		/// saves, then saves the history.
		/// </summary>
		public void OnSaveDataUpdate( string saveDataJsonString )
		{
			SaveData.System new_system 	= SaveData.system;
			dataManager.gameRootData.SetTopChapter( new_system.chapter, new_system.paragraph );
			dataManager.gameRootData.Flags = new_system.flags;

			SaveData.Autosave new_autosave	= SaveData.autosave;
			// Flags named with three digits from "000" to "998" (for example i = 7 gives "007")
			// are moved into the mail data and removed from the autosave flags before those flags
			// are stored.
			for( int i=0; i<999; i++ ){
				string flag_index_str = string.Format("{0:D3}",i);
				if(new_autosave.flags.ContainsKey( flag_index_str )){
					dataManager.gameRootData.insertMailDeta(i);
					new_autosave.flags.Remove(flag_index_str);
				}
			}
			// The engine stores time as DateTime ticks. They are formatted as "yyyy/MM/dd HH:mm"
			// for the autosave display.
			System.DateTime dt = new System.DateTime(new_autosave.time);
			string dates = dt.ToString("yyyy/MM/dd HH:mm");
			dataManager.autoSaveData.setSavePosition(
				new_autosave.chapter, new_autosave.paragraph, new_autosave.script, new_autosave.page, new_autosave.title, dates, new_autosave.flags );
			dataManager.historyData.Save( scenarioEngine.history.items );

			Debugger.Log("on save data update",SaveData.jsonString);

			this.CheckAndStartResourceDownload( new_autosave.chapter, new_autosave.paragraph, new_autosave.script, new_autosave.page );
		}


		/// <summary>
		/// The "def" key must be present, or the dictionary lookup throws. "title" and "end" return
		/// to the title and reset the autosave, and "titleWithoutSave" returns without resetting
		/// it. Unknown names are only logged.
		/// </summary>
		public void OnExternalCommand( Dictionary<string,string> commandName ){

			string def = commandName["def"];
			Debugger.Log( "external command name is", def );

			if( def.Equals("title"))
			{
				ToTitle(true);

			}
			else if( def.Equals("titleWithoutSave"))
			{
				ToTitle(false);

			}
			else if( def.Equals("waitResourceDownload"))
			{
				ToWaitResourceDownload();
				
			}
			else if( def.Equals("firstReview"))
			{
				ToStoreReview( "從這裡起，你想前往怎樣的命運…",
							   "很快命運的分歧點就將來臨…。\n\n如果不介意的話，請務必，\n對到此為止的遊戲做出評價!",
							   def );
				
			}
			else if( def.Equals("clearReview"))
			{
				ToStoreReview( "THANK YOU FOR PLAYING!",
							   "對本遊戲感想如何?\n\n如果不介意的話，請務必，\n寄來通關後的感想!",
							   def );
				
			}
			else if( def.Equals("end"))
			{
				ToTitle(true);
				
			}
			else if( def.Equals("page"))
			{
				if( !scenarioEngine.actor.isSkip ){
					// Pages are counted only when not skipping. The argument tells the counter
					// whether the current language path contains "zh".
					dataManager.gameRootData.readCountUp( Setting.text.languagePath.Contains("zh") );
				}
				
			}
			else
			{
				Debugger.Log("undefined external command! ignore this command.");
			}
		}



		/// <summary>
		/// With isClear, the autosave is replaced by a fresh ContinueData and written, so Continue
		/// no longer resumes this run. Every engine sound fades to zero over one second while the
		/// title scene loads.
		/// </summary>
		private void ToTitle( bool isClear ){

			scenarioEngine.actor.StopAnalyze();

			// BGMのフェードアウトのためにスクリプトの実行を停止
			scenarioEngine.actor.StopAnalyze();	

			List<AudioSource> sounds = scenarioEngine.actor.GetSounds();
			foreach( AudioSource sound in sounds ){
				TweenVolume.Begin( sound.gameObject, 1.0f, 0.0f );
			}

			if( isClear ) {
				DataManager m_dataManager = DataManager.GetDataManager();
				m_dataManager.autoSaveData = new ContinueData();
				m_dataManager.autoSaveData.initParameters();
				m_dataManager.WriteSaveData();
			}
			
			ObnedorTools.FindObject<SceneBase>().SceneChange( "Title", FadeType.Normal );
		}



		/// <summary>
		/// The chapter needed next comes from the autosave's chapter and paragraph. Without the
		/// minimum set and without that chapter, the engine is paused and the scene moves to
		/// DataDL, with SceneFrom telling it to come back here. Otherwise the resources are
		/// switched to the downloaded location.
		/// </summary>
		private void ToWaitResourceDownload()
		{

			int chapter_to_play =  DataManager.GetDataManager().autoSaveData.Chapter;
			int paragraph_to_play =  DataManager.GetDataManager().autoSaveData.SubChapter;
			int chapter_to_load = GameRootData.NextLoadChapter(chapter_to_play, paragraph_to_play);

			bool haveMinimumSet = BackDL.haveMinimunDataSet();
			bool hasChapter = BackDL.hasChapter(chapter_to_load);

			CheckChapterLoad(chapter_to_load);

			if( !haveMinimumSet && !hasChapter ){
				//continue without download resoruces.
				Debugger.Log("to data load");
				scenarioEngine.actor.StopAnalyze();
				//scenario engine pause
				DataManager.GetDataManager().nextSceneParam[ "SceneFrom" ] = "GameMain";
				
				EnterChapterLoad(chapter_to_load);
				
				SceneChange( "DataDL", FadeType.Normal );
					
				
			}else{
				//continue with download resource.
				Debugger.Log("tcontinue scenario");
				ContinueWithDownloadResource();
				
			}

		}
		
		/// <summary>
		/// If the resources already come from the download location, nothing is done. Otherwise
		/// analysis pauses while ResourceManager reinitializes and resumes in its callback.
		/// </summary>
		private void ContinueWithDownloadResource(){
			
			if( Setting.location == Setting.DataLocation.PhoneDownload ){
				//reload not need !!!!!!!!
				return;
			}

			scenarioEngine.actor.StopAnalyze();
			SetResourceFolder( Setting.DataLocation.PhoneDownload, ()=>{
				scenarioEngine.actor.StartAnalyze();
			});
		}

		/// <summary>
		/// Nothing is shown while skipping. The flag "_review_" plus the command name, for example
		/// "_review_firstReview", is stored in system flags after a review or a decline, so the
		/// prompt does not come back. "Later" stores no flag, so the same command asks again. Each
		/// button resumes analysis after 0.8 seconds.
		/// </summary>
		private void ToStoreReview( string title, string text, string flagName ){

			if( scenarioEngine.actor.isSkip ){
				return;
			}

			flagName = "_review_"+flagName;

			if( SaveData.system.flags.ContainsKey( flagName )){
				return;
			}
			scenarioEngine.actor.StopAnalyze();
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<ReviewPopup>("Prefabs/Popup/ReviewPopup", commonManager.popupRoot);
			popup.title = title;
			popup.message = text;
			popup.reviewCallback = ()=>{
				SaveData.system.flags.Add( flagName, "1" );
				SaveData.Save();
				OpenStoreReview();
				Utility.Delay( 0.8f, ()=>{
					scenarioEngine.actor.StartAnalyze();
				});
			};
			popup.laterReviewCallback = ()=>{
				Utility.Delay( 0.8f, ()=>{
					scenarioEngine.actor.StartAnalyze();
				});
			};
			popup.noReviewCallback = ()=>{
				SaveData.system.flags.Add( flagName, "1" );
				SaveData.Save();
				Utility.Delay( 0.8f, ()=>{
					scenarioEngine.actor.StartAnalyze();
				});
			};
		}

		private void OpenStoreReview( ){
			string url = string.Empty;
			url = "market://details?id=com.example.novelapp.zh";
			Application.OpenURL(url);
			return;
		}

		/// <summary>
		/// If the engine is already waiting for a touch, a Down flick is sent so that skipping
		/// starts at once instead of at the next tap.
		/// </summary>
		public void SkipTextOn()
		{
			if( !scenarioEngine.hasStarted )
				return;
			
			scenarioEngine.actor.isForceTextSkip = true;
			if( scenarioEngine.actor.isStopUntilTouch ){
				Flicker.Dispatch( Flicker.Direction.Down );
			}
			TextSkipToggle.text = "SKIP\nON";
		}
		
		public void SkipTextOff()
		{
			if( !scenarioEngine.hasStarted )
				return;
			
			scenarioEngine.actor.isForceTextSkip = false;
			TextSkipToggle.text = "SKIP\nOFF";
		}

		public void ToggleSkipText(){
			if( !scenarioEngine.hasStarted )
				return;
			
			if( scenarioEngine.actor.isForceTextSkip ){
				SkipTextOff();
			}else{
				SkipTextOn();
			}
		}

		public void ForceDL()
		{

		}

		public void IncThread()
		{

		}

		private static void CheckChapterLoad( int chapter )
		{
		}

		private static void EnterChapterLoad( int chapter )
		{
		}

		
		private void SetTextSetting( int line, float interval ){
			Debugger.Log( "num of line", line );
			Debugger.Log( "interval", interval );
			Setting.text.numOfLine = line;
			Setting.text.interval = interval;
		}

		/// <summary>
		/// Cycles through the languages. For example, with two languages and index 1 selected, the
		/// new index is 0. The scene is reloaded so that Start applies the stored language.
		/// </summary>
		public void changeLanguage(){
			dataManager.systemSaveData.language = ( Setting.text.useLanguage + 1 ) % Setting.text.languageCount;

			SceneChange( "GameMain", FadeType.Now_Now );

		}

	}
}
