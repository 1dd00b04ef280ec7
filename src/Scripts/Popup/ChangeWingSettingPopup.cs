/*
 * Lets the player switch automatic wing use on or off and keeps two sets of notice objects matched
 * to the saved setting. Auto and Manual only write the flag through setAutoUseWing, and Update
 * reads it every frame, so the visible notices follow the change on the next frame. The popup can
 * also open the quick menu popup under the shared popup root or open the wing guide page.
 */
namespace Obnedor
{
    using UnityEngine;

    public class ChangeWingSettingPopup : MonoBehaviour
    {
        private CommonManager commonManager;
        #region private プロパティ

        #region Unity Inspector
        [SerializeField]
        GameObject[] NoticeAuto;
        [SerializeField]
        GameObject[] NoticeManual;
        #endregion
        private DataManager dataManager;
        #endregion

        #region 継承メソッド

        // Use this for initialization
        private void Awake()
        {
            dataManager = DataManager.GetDataManager();
        }

        // Use this for initialization
        private void Start()
        {
            commonManager = CommonManager.GetInstance();
        }

        // Update is called once per frame
        private void Update()
        {
            // Runs every frame, so the two notice groups always show the opposite state of each
            // other and match the saved flag even when it is changed elsewhere.
            if (dataManager.systemSaveData.AutoUseWing)
            {
                foreach (GameObject g in NoticeAuto)
                {
                    g.SetActive(true);
                }
                foreach (GameObject g2 in NoticeManual)
                {
                    g2.SetActive(false);
                }
            }else {
                foreach (GameObject g in NoticeAuto)
                {
                    g.SetActive(false);
                }
                foreach (GameObject g2 in NoticeManual)
                {
                    g2.SetActive(true);
                }
            }
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void Close()
        {
        }

        public void QuickMenu()
        {
            // commonManager is set in Start, so this must not be called before Start has run.
            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/QuickMenuPopup", commonManager.popupRoot);
        }

        public void Auto()
        {
            dataManager.systemSaveData.setAutoUseWing(true);
        }

        public void Manual()
        {
            dataManager.systemSaveData.setAutoUseWing(false);
        }
        #endregion
        #region プライベートメソッド
        public void Guide()
        {
            // Opens the wing guide address kept on DataManager.
            Application.OpenURL(DataManager.URL_UserGuideWing);
        }
        #endregion
    }
}
