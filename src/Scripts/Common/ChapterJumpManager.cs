/*
 * Scene controller for the chapter jump screen. It fades in, may show the forced return-to-title
 * notice, and slides the MoveRoot panel in; only then does it accept input. Back, Return and
 * Option all do nothing until bButtonOK is set, and while the data manager refuses touches.
 * Leaving slides the panel out and goes to TopMenu with SceneFrom set to ChapterJump.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

namespace Obnedor
{
	public class ChapterJumpManager : SceneBase
	{
		[SerializeField] GameObject		MoveRoot;
		[SerializeField] ChapterList		currentChapterList;
		private DataManager						dataManager;
		bool									bButtonOK;	// ボタンOK

		protected override void OnAwake ()
		{
			dataManager = DataManager.GetDataManager ();
			// Places the panel at x = 720 before the slide-in that Start runs.
			MoveRoot.transform.localPosition = new Vector3 (720f, 0f, 0f);
		}

		// Use this for initialization
		IEnumerator Start()
		{
			yield return StartCoroutine (FadeIn ());

			// The returned flag is ignored, so the slide-in proceeds even while the popup is
			// showing.
			NetworkPopup.ShowForceServerAccess();

		// 移動
		yield return StartCoroutine (EtcFunctions.ObjectIn (MoveRoot));
		chapterOpen ();
		bButtonOK = true;
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void chapterOpen()
		{
		}
		public IEnumerator Back()
		{
			// 抑制
			if (!bButtonOK) yield break;
			if (!dataManager.canDoAfterTouch ()) yield break;

			// ボタンOK
			if (!currentChapterList.back ()) {
				yield return StartCoroutine (EtcFunctions.ObjectOut (MoveRoot));
				// Set before the scene change so the next scene can read where it came from.
				dataManager.nextSceneParam ["SceneFrom"] = "ChapterJump";
				SceneChange ("TopMenu", FadeType.Now_Now);
			}
		}

		public IEnumerator Return()
		{
			// 抑制
			if (!bButtonOK) yield break;
			if (!dataManager.canDoAfterTouch ()) yield break;

			// ボタンOK
			yield return StartCoroutine (EtcFunctions.ObjectOut (MoveRoot));
			dataManager.nextSceneParam ["SceneFrom"] = "ChapterJump";
			SceneChange ("TopMenu", FadeType.Now_Now);
		}

		public void Option()
		{
					// 抑制
			if (!bButtonOK) return;
			if (!dataManager.canDoAfterTouch ()) return;
			
					// ボタンOK
			OptionPopup.Create(MoveRoot);
		}
		
		public void setCurrent(ChapterList current)
		{
			currentChapterList = current;
		}
	}
}
