/*
 * A confirmation dialog for jumping to a story position. setInfoText stores the chapter, paragraph
 * and file and shows a description. OnOK passes them to JumpParagraph with page 0, and OnCancel
 * closes the window. JumpParagraph is static and can be called without the popup.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class ParagraphJumpPopup : MonoBehaviour
    {
        private SceneBase sceneBase;

        private UIWindow window;

        [SerializeField]
        private UILabel Info;

        private int Chapter;
        private int Paragraph;
        private string Filename;

        DataManager dataManager;

        void Awake()
        {
            dataManager = DataManager.GetDataManager();
        }

        // Use this for initialization
        void Start()
        {
            sceneBase = ObnedorTools.FindObject<SceneBase>();
            window = GetComponent<UIWindow>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Uses the values from setInfoText, so that method has to be called first.
        /// </summary>
        public void OnOK()
        {
            JumpParagraph(Chapter, Paragraph, Filename, 0);
        }

        public void OnCancel()
        {
            window.Close();
        }

        public void setInfoText(int chap, int para, string info, string filename)
        {
            Chapter = chap;
            Paragraph = para;
            Filename = filename;
            Info.text = info;
        }

        static public void JumpParagraph(int chapter, int paragraph, string filename, int page)
        {
            DeviceConsole.Log("JumpParagraph " + chapter + " " + paragraph + " " + filename + " " + page);
            DataManager _dataManager = DataManager.GetDataManager();
            SceneBase SB = ObnedorTools.FindObject<SceneBase>();
            // The jump works by rewriting the auto-save position, keeping the current flags and
            // passing empty strings for the two text arguments, then deleting the history. The
            // next scene resumes from the rewritten position.
            _dataManager.autoSaveData.setSavePosition(chapter, paragraph, filename, page, string.Empty, string.Empty, _dataManager.autoSaveData.Flags);
            _dataManager.historyData.Delete();

			// When gameRootData requires the minimum set and BackDL lacks the target chapter, the
			// DataDL scene is loaded with SceneFrom set to GameMain. Otherwise GameMain is loaded
			// directly.
			if ( _dataManager.gameRootData.IsRequireMinimumSet() && ! BackDL.hasChapter( _dataManager.autoSaveData.Chapter ) )
			{
				_dataManager.nextSceneParam["SceneFrom"] = "GameMain";
				SB.SceneChange("DataDL", FadeType.Normal);
			}else{
	            SB.SceneChange("GameMain", FadeType.Normal);
			}
        }
    }
}
