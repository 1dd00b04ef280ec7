/*
 * Save-confirmation popup: OK opens the save-complete popup under the shared popup root, and
 * setInfoText controls whether the overwrite warning is shown.
 */
namespace Obnedor
{
    using UnityEngine;

    public class DataSavePopup : MonoBehaviour
    {
        #region Unity Inspector
        [SerializeField]
        private GameObject OverWriteText;
        #endregion
        private CommonManager commonManager;
        private DataManager dataManager;
        #region 継承メソッド
        private void Awake()
        {
            commonManager = CommonManager.GetInstance();
            dataManager = DataManager.GetDataManager();
        }

        // Use this for initialization
        private void Start()
        {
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
            // The complete popup is placed under popupRoot, which is fetched in Awake.
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/DataSaveCompletePopup", commonManager.popupRoot);
        }

        public void OnCancel()
        {
        }

        public void setInfoText(int iID, string text, bool bOverWrite)
        {
            // The warning is only ever hidden here, never shown, so it stays as placed in the
            // prefab whenever bOverWrite is true.
            if (!bOverWrite)
            {
                OverWriteText.SetActive(false);
            }
        }
        #endregion
        #region プライベートメソッド
        #endregion
    }
}
