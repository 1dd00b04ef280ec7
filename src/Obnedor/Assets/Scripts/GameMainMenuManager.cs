/*
 * Menu scene for the scenario: continue through DataLoad, start a new game, jump to a chapter,
 * open the quick menu or return to TopMenu.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class GameMainMenuManager : SceneBase
	{
		[SerializeField] private GameObject chapterLock;
		
		private DataManager dataManager;
		protected override void OnAwake()
		{
			dataManager = DataManager.GetDataManager();
		}

		private IEnumerator Start()
		{
			chapterLock.SetActive( false );
			yield return StartCoroutine( FadeIn() );
		}

		void Update()
		{
		}


		public void Continue()
		{
			SceneChange( "DataLoad", FadeType.Now_Now );
		}

		/// <summary>
		/// The autosave is reset before leaving. If the minimum data set is present, the game goes
		/// through GameMainWait; otherwise it goes straight to GameMain.
		/// </summary>
		public void NewGame()
		{
			dataManager.autoSaveData.initParameters();
			if( BackDL.haveMinimunDataSet() ){
				SceneChange( "GameMainWait", FadeType.Now_Now );
			}else{
				SceneChange( "GameMain", FadeType.Now_Now );
			}
		}
	
		public void ChapterJump()
		{
			SceneChange( "ChapterJump", FadeType.Now_Now );
		}

		public void QuickMenu()
		{
			ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/QuickMenuPopup", commonManager.popupRoot);
		}

		public void Return()
		{
			SceneChange( "TopMenu", FadeType.Now_Now );
		}
	
	}
}
