/*
 * Handover-code entry popup. Buttons send named messages to the object set by SetToMessageObject,
 * which must be set first. Awake records the label's starting text, and OnHandOvered treats a
 * label that is empty or still shows that text as no code entered and shows a notice with only an
 * OK button. Any other text is sent on for checking.
 */
namespace Obnedor
{
    using UnityEngine;

    public class HandOverIDPopup : MonoBehaviour
    {
        private SceneBase sceneBase;
        #region private プロパティ
        #region Unity Inspector
        [SerializeField]
        UILabel HandOverIDLabel;
        #endregion
        private GameObject ToMessage;
        private string defaultHandOverID = string.Empty;
        #endregion

        #region 継承メソッド
        private void Awake()
        {
            // The prefab's starting label text is kept so that untouched input can be told apart
            // from a real code.
            defaultHandOverID = HandOverIDLabel.text;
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
        public void OnClose()
        {
        }

        public void OnGuide()
        {
            Application.OpenURL(DataManager.URL_UserGuideHandover);
        }
        public void OnHandOver()
        {
            // The receiver must have a HandOverStart method, because SendMessage calls methods by
            // name.
            ToMessage.SendMessage("HandOverStart");
        }

        public void OnHandOvered()
        {
            if (string.IsNullOrEmpty(HandOverIDLabel.text) || HandOverIDLabel.text == defaultHandOverID)
            {
                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetTexts("通知", "引請輸入繼承代碼");
                popup.SetButtonLeft("OK", () => { });
            }
            else {
                // The code text is sent as the message argument to HandOveredCheck.
                ToMessage.SendMessage("HandOveredCheck", HandOverIDLabel.text);
            }
        }
        public void SetToMessageObject(GameObject go)
        {
            ToMessage = go;
        }
        #endregion

    }
}
