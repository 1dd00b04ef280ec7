/*
 * Shows an issued handover code in an input field that keeps getting reset to that code. Cancel
 * and guide are sent as named messages to the object given by SetToMessageObject.
 */
namespace Obnedor
{
    using UnityEngine;

    public class HandOveringPopup : MonoBehaviour
    {
        #region private プロパティ

        #region Unity Inspector
        [SerializeField]
        UIInput HandoverKey;
        #endregion

        string text;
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
            // While the field is not focused, any edit is replaced by the stored code, so the
            // player can select and copy it but cannot keep a change. Nothing is done until
            // SetTexts sets the code.
            if (text != null && !HandoverKey.isSelected && HandoverKey.value != text)
            {
                HandoverKey.value = text;
            }
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void SetTexts(string Key)
        {
            text = Key;
            // Sets both the stored copy and the field, so the field is right at once without
            // waiting for Update.
            HandoverKey.value = Key;
        }

        public void OnLeftButton()
        {
            ToMessage.SendMessage("HandoverCancel");
        }

        public void OnGuideButton()
        {
            ToMessage.SendMessage("HandOverGuide");
        }

        public void SetToMessageObject(GameObject go)
        {
            ToMessage = go;
        }
        #endregion
    }
}
