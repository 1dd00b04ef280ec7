/*
 * Invitation popup that shows the player's own invite code and invite count and takes a code from
 * another player. Once the saved InviteeFlag is set, Start disables and greys out the input and
 * its button, and Invite does nothing. Otherwise Invite sends the entered code to the object given
 * by setInvitationBody and closes. The own code can be copied to the clipboard or shared through a
 * LINE or Twitter link that carries a fixed message.
 */
namespace Obnedor
{
    using UnityEngine;

    public class InvitationPopup : MonoBehaviour
    {
        /// <summary>
        /// The placeholder text of the input label, taken in Awake, so an unedited field counts as
        /// no code.
        /// </summary>
        private string defaultInviteString = string.Empty;

        #region Unity Inspector
        [SerializeField]
        private UIInput YourInviteCode;

        [SerializeField]
        private UILabel InviteNum;

        [SerializeField]
        private UILabel InvitedCode;

        [SerializeField]
        private GameObject InvitedGroup;

        [SerializeField]
        private BoxCollider InvitedInput;

        [SerializeField]
        private GameObject InvitedButton;
        #endregion
        #region private プロパティ
        private UIWindow window;
        private CommonManager commonManager;
        private DataManager dataManager;
        private GameObject SendMessage2GameObject;
        #endregion

        #region 継承メソッド
        private void Awake()
        {
            dataManager = DataManager.GetDataManager();
            // Read in Awake, before Start may overwrite the label with the already-received text.
            defaultInviteString = InvitedCode.text;
        }

        // Use this for initialization
        private void Start()
        {
            // Popup自身の参照を取得
            window = GetComponent<UIWindow>();

            // After an invitation has been used, the input collider, the UIInput, and the button
            // collider are disabled. The text is set to a fixed message, its color to a mid grey
            // (0.4 per channel), and the button sprite to half alpha.
            if (dataManager.systemSaveData.InviteeFlag)
            {
                InvitedInput.enabled = false;
                InvitedCode.transform.parent.gameObject.GetComponent<UIInput>().enabled = false;
                InvitedCode.text = "已經領取過了";
                InvitedCode.color = new Color(0.4f, 0.4f, 0.4f);
                var ivspr = InvitedButton.GetComponent<UISprite>();
                ivspr.alpha = 0.5f;
                var ivbox = InvitedButton.GetComponent<BoxCollider>();
                ivbox.enabled = false;
            }

            // Own code and invite count are filled after the flag check, so they are shown in both
            // states.
            YourInviteCode.value = dataManager.systemSaveData.InviteCode.ToString();
            InviteNum.text = dataManager.systemSaveData.InvitedCount.ToString() + "人";
        }

        // Update is called once per frame
        private void Update()
        {
            // Keeps the own-code field read-only in effect: once it loses focus, any edit is
            // replaced by the saved InviteCode.
            if (!YourInviteCode.isSelected && YourInviteCode.value != dataManager.systemSaveData.InviteCode.ToString())
            {
                YourInviteCode.value = dataManager.systemSaveData.InviteCode.ToString();
            }
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void Guide()
        {
            Application.OpenURL(DataManager.URL_UserGuideInvite);
        }

        public void copy()
        {
            // Copies the saved code, not the field text, so an edit in progress is never copied.
            NGUITools.clipboard = dataManager.systemSaveData.InviteCode.ToString();
        }

        public void Invite()
        {
            // InviteeFlag is checked again because the button may still get events even though
            // Start disabled its collider.
            if (dataManager.systemSaveData.InviteeFlag)
            {
                //Already Receive.
                return;
            }
            string InvitedString = InvitedCode.text;
            // An empty field or one still showing the placeholder sends an empty string, leaving
            // the receiver to treat it as no code.
            if (string.IsNullOrEmpty(InvitedString) || InvitedString == defaultInviteString)
            {
                InvitedString = string.Empty;
            }

            // setInvitationBody must have been called, or there is no object to receive
            // InviteBody.
            SendMessage2GameObject.SendMessage("InviteBody", InvitedString);
            window.Close();
        }

        public void Line()
        {
            // The message has the player's invite code in {0} and a store address in {1}.
            string sendText = string.Format(
                "真格BL遊戲!美麗的畫像及BGM!接受招待開始後就能收到道具贈禮喔!輸入這個代碼開始吧♪{0}下載請由這裡 {1}",
                dataManager.systemSaveData.InviteCode.ToString(),
                "http://store.example/store.php"
            );

            string url = "line://msg/text/" + WWW.EscapeURL(sendText);

            openURL(url);
        }

        public void Twitter()
        {
            string sendText = string.Format(
                "真格BL遊戲!美麗的畫像及BGM!接受招待開始後就能收到道具贈禮喔!輸入這個代碼開始吧♪{0}下載請由這裡 {1}",
                dataManager.systemSaveData.InviteCode.ToString(),
                "http://store.example/store.php"
            );
            // Uses the same text as Line, escaped the same way into a Twitter web intent.
            string url = @"https://twitter.com/intent/tweet?source=webclient&text=" + WWW.EscapeURL(sendText);

            openURL(url);
        }

        private void openURL(string url)
        {
            Application.OpenURL(url);
        }

        public void OnClose()
        {
        }

        public void setInvitationBody(GameObject _sendMessage2GameObject)
        {
            SendMessage2GameObject = _sendMessage2GameObject;
        }
        #endregion
        #region プライベートメソッド
        #endregion
    }
}
