/*
 * Shows a handover code to confirm and relays the yes, no and guide buttons as named messages to
 * the object set through SetToMessageObject. The yes message carries the code text shown.
 */
namespace Obnedor
{
    using UnityEngine;

    public class HandOveredCheckPopup : MonoBehaviour
    {
        #region private プロパティ
        #region Unity Inspector
        [SerializeField]
        private UILabel HandoverKey;
        #endregion
        private GameObject ToMessage;
        #endregion

        #region 継承メソッド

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
        public void SetTexts(string Key)
        {
            // The shown code is the one sent with HandOveredCheckYes, so this must be called
            // before the left button is used.
            HandoverKey.text = Key;
        }

        public void OnLeftButton()
        {
            ToMessage.SendMessage("HandOveredCheckYes", HandoverKey.text);
        }

        public void OnRightButton()
        {
            ToMessage.SendMessage("HandOveredCheckNo");
        }

        public void OnGuideButton()
        {
            ToMessage.SendMessage("HandOverGuide");
        }

        /// <summary>
        /// Must be set before any button is pressed, because every handler sends to it.
        /// </summary>
        public void SetToMessageObject(GameObject go)
        {
            ToMessage = go;
        }
        #endregion
    }
}
