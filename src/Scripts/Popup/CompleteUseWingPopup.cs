/*
 * Confirms that the daily wing was used, showing a fixed message and the wing count in the pocket,
 * and on OK closes itself and tells the UseWingOperation from InitParameter to finish the step.
 */
namespace Obnedor
{
    using UnityEngine;

    public class CompleteUseWingPopup : MonoBehaviour
    {
        #region private プロパティ
        DataManager dataManager;
        UseWingOperation UWO;
        UIWindow window;

        #region Unity Inspector
        [SerializeField]
        UILabel pocketNum;
        [SerializeField]
        UILabel mess;
        #endregion
        #endregion

        #region 継承メソッド

        private void Awake()
        {
            window = GetComponent<UIWindow>();
            dataManager = DataManager.GetDataManager();
        }

        // Use this for initialization
        private void Start()
        {
            mess.text = "使用了每天的羽毛";
            // WingNum is read once when the popup starts, with a unit suffix appended.
            pocketNum.text = dataManager.limiterItems.WingNum.ToString() + "根";
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void InitParameter(UseWingOperation uwo)
        {
            UWO = uwo;
        }

        /// <summary>
        /// Closing starts before UWO.CompleteUseWing runs; UWO must have been set by InitParameter.
        /// </summary>
        public void OnOK()
        {
            window.Close(UIWindow.AnimationType.Scale);
            UWO.CompleteUseWing();
        }
        #endregion
        #region プライベートメソッド
        #endregion

        public void OnWingTweenStart()
        {
        }

        public void OnWingTweenFinish()
        {
        }
    }
}
