/*
 * On OK, loads the game by changing scene, and on Cancel closes the popup. The target scene
 * depends on whether the saved chapter's data is already present.
 */
namespace Obnedor
{
    using UnityEngine;

    public class DataLoadPopup : MonoBehaviour
    {
        private SceneBase sceneBase;
        #region private プロパティ
        UIWindow window;

        #region Unity Inspector
        [SerializeField]
        UILabel Info;
        #endregion
        private DataManager dataManager;
        #endregion

        #region 継承メソッド
        private void Awake()
        {
            dataManager = DataManager.GetDataManager();
        }

        // Use this for initialization
        private void Start()
        {
            // The SceneBase of the current scene is looked up once and used for the scene change.
            sceneBase = ObnedorTools.FindObject<SceneBase>();

            window = GetComponent<UIWindow>();
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #region イベントハンドラ

        public void OnOK()
        {
            string sceneName = string.Empty;
            // №5のシェル対応
            if (dataManager.gameRootData.IsRequireMinimumSet() && !BackDL.hasChapter(dataManager.autoSaveData.Chapter))
            {
                dataManager.nextSceneParam["SceneFrom"] = "GameMain";
                sceneName = "DataDL";
            }
            else
            {
                sceneName = "GameMain";
            }

            // sceneBase is found in Start, so OnOK must not run before it.
            sceneBase.SceneChange(sceneName, FadeType.Now_Now);
        }

        public void OnCancel()
        {
            window.Close();
        }
        #endregion

        #region パブリックメソッド
        public void setInfoText(int iID, string text)
        {
        }
        #endregion
    }
}
