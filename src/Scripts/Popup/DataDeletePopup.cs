/*
 * Delete-confirmation popup that shows a numbered title and an info line set by setInfoText, and
 * closes its window on Cancel.
 */
namespace Obnedor
{
    using UnityEngine;

    public class DataDeletePopup : MonoBehaviour
    {
        private CommonManager commonManager;
        #region private プロパティ
        UIWindow window;

        #region Unity Inspector
        [SerializeField]
        private UILabel Title;

        [SerializeField]
        private UILabel Info;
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
            commonManager = CommonManager.GetInstance();
            // Found in Start, so OnCancel needs Start to have run first.
            window = GetComponent<UIWindow>();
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
        }

        public void OnCancel()
        {
            window.Close();
        }

        public void setInfoText(int iID, string text)
        {
            Info.text = text;
            // The id is shown after a '#', so 3 becomes "#3".
            Title.text = "#" + iID;
        }
        #endregion
    }
}
