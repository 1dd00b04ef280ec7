/*
 * Invitation explanation popup: OK runs the callback from SetCallBack when one is set, Present
 * opens the present-code popup under the shared popup root, and GoSite opens the invitation guide
 * page.
 */
namespace Obnedor
{
    using System;
    using UnityEngine;

    public class InvitationExplainPopup : MonoBehaviour
    {
        private Action CallBack;
        #region private プロパティ
        #region Unity Inspector
        #endregion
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
        public void SetCallBack(Action cb)
        {
            CallBack = cb;
        }

        public void OnOK()
        {
            // With no callback set, OK does nothing, and the popup does not close itself.
            if (CallBack != null)
            {
                CallBack();
            }
        }

        public void Present()
        {
            // The new popup goes under the shared popup root and is not kept by this class.
            GameObject PresentCode = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/PresentCodePopup", CommonManager.GetInstance().popupRoot);
        }
        public void GoSite()
        {
            Application.OpenURL(DataManager.URL_UserGuideInvite);
        }
        #endregion
    }
}
