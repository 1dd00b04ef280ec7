/*
 * Confirms that a save finished, and on OK returns to the GameMain scene through the scene's
 * SceneBase.
 */
namespace Obnedor
{
    using UnityEngine;

    public class DataSaveCompletePopup : MonoBehaviour
    {
        private SceneBase sceneBase;
        #region private プロパティ
        #region Unity Inspector
        #endregion
        private DataManager dataManager;
        #endregion

        #region 継承メソッド
        private void Awake()
        {

        }

        // Use this for initialization
        private void Start()
        {
            // Looked up in Start, so OnOK needs Start to have run.
            sceneBase = ObnedorTools.FindObject<SceneBase>();
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void OnOK()
        {
            sceneBase.SceneChange("GameMain", FadeType.Now_Now);
        }
        #endregion
    }
}
