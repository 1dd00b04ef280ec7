/*
 * A title-and-message dialog with up to two buttons. Create, CreateMini and CreateLeft each stop
 * the loading indicator, then spawn a prefab from Resources under the common popup root. Callers
 * then set the texts and buttons: a button given a null callback is hidden, and pressing a shown
 * button runs its callback without this class closing the window. ButtonNum keeps one bit per
 * shown button. CloseWindow sets a flag that Start and Update act on by closing the window.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class TwoButtonPopup : MonoBehaviour
    {

        /// <summary>
        /// Groups a button's root object, its caption label and the action that OnLeftButton or
        /// OnRightButton invokes.
        /// </summary>
        [System.Serializable]
        public class ButtonInformation
        {
            public GameObject RootObject;

            public UILabel Text;

            public System.Action CallBack;
        }

        private const string PrefabPath = "Prefabs/Popup/TwoButtonPopup";

        private UIWindow window;

        [SerializeField]
        private UILabel Title;

        [SerializeField]
        private UILabel Mess;

        [SerializeField]
        private ButtonInformation LeftButton;

        [SerializeField]
        private ButtonInformation RightButton;

        /// <summary>
        /// ボタンの有無
        /// </summary>
        private int ButtonNum = 0;

        // 強制終了
        private bool forceClose = false;

        // Use this for initialization
        void Start()
        {
            // The window is fetched here rather than in Awake, so closing works only from Start
            // onward. A CloseWindow call made right after Create is honoured here.
            window = GetComponent<UIWindow>();
            if (forceClose)
            {
                window.Close();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // The flag is never cleared, so Close is requested again on every frame while the
            // object exists.
            if (forceClose)
            {
                window.Close();
            }

            // ボタンが一つの場合は中央に移動させる。
            if (ButtonNum == 1 || ButtonNum == 2)
            {
                // ButtonNum is 1 when only the left button is shown and 2 when only the right one
                // is. The value 3 (both shown) skips this block, so two buttons keep their prefab
                // positions. With one button, both roots are moved to x = 0, keeping y and z, and
                // this repeats every frame.
                Vector3 vec = LeftButton.RootObject.transform.localPosition;

                LeftButton.RootObject.transform.localPosition = new Vector3(0, vec.y, vec.z);

                vec = RightButton.RootObject.transform.localPosition;

                RightButton.RootObject.transform.localPosition = new Vector3(0, vec.y, vec.z);
            }
        }

        public void SetTexts(string title, string mess)
        {
            SetTexts(title, mess, false);
        }

        /// <summary>
        /// bWhiteText can only switch the message to white. Passing false leaves the current color
        /// as it is rather than restoring a default.
        /// </summary>
        public void SetTexts(string title, string mess, bool bWhiteText)
        {
            Title.text = title;
			if ( bWhiteText )
			{
	            Mess.color = new Color(1,1,1);
			}
            Mess.text = mess;
        }

        public void SetButtonLeft(string text, System.Action callBack)
        {
            if (callBack == null)
            {
                // ボタンを無効状態にする。
                LeftButton.RootObject.SetActive(false);
                // Storing null clears any earlier callback, so a hidden button also does nothing
                // when pressed. The caption text is left unchanged.
                LeftButton.CallBack = callBack;

                // ボタンが無い状態へする
                ButtonNum &= ~1;
            }else{

                // A non-null callback shows the root again, so a button hidden by an earlier call
                // can be restored.
                LeftButton.RootObject.SetActive(true);
                LeftButton.CallBack = callBack;
                LeftButton.Text.text = text;

                // ボタンフラグの変更
                ButtonNum |= 1;

            }
        }

        public void SetButtonRight(string text, System.Action callBack)
        {
            if (callBack == null)
            {
                // ボタンを無効状態にする。
                RightButton.RootObject.SetActive(false);
                RightButton.CallBack = callBack;

                // ボタンが無い状態へする
                ButtonNum &= ~2;
            }else{
                // Mirrors SetButtonLeft, using bit 2 of ButtonNum.
                RightButton.RootObject.SetActive(true);
                RightButton.CallBack = callBack;
                RightButton.Text.text = text;

                // ボタンフラグの変更
                ButtonNum |= 2;
            }
        }

        public void OnLeftButton()
        {
            // This method does not close the window itself. Any dismissal has to come from the
            // callback.
            if (LeftButton.CallBack != null)
            {
                LeftButton.CallBack();
            }
        }

        public void OnRightButton()
        {
            if (RightButton.CallBack != null)
            {
                RightButton.CallBack();
            }
        }

        /// <summary>
        /// Stopping the indicator here means callers that show a dialog right after a request need
        /// not stop it themselves. The standard prefab is placed under CommonManager's popupRoot.
        /// </summary>
        public static TwoButtonPopup Create()
        {
            Indicator.Stop();

            // 生成設定一覧は、以下の通り
            TwoButtonPopup instance = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);

            return instance;
        }

        /// <summary>
        /// Same as Create, but loads the Mini prefab variant.
        /// </summary>
        static public TwoButtonPopup CreateMini()
        {
            Indicator.Stop();

            // 生成設定一覧は、以下の通り
            TwoButtonPopup instance = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>("Prefabs/Popup/TwoButtonPopupMini", CommonManager.GetInstance().popupRoot);

            return instance;
        }

        /// <summary>
        /// Same as Create, but loads the Left prefab variant.
        /// </summary>
        static public TwoButtonPopup CreateLeft()
        {
            Indicator.Stop();

            // 生成設定一覧は、以下の通り
            TwoButtonPopup instance = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>("Prefabs/Popup/TwoButtonPopupLeft", CommonManager.GetInstance().popupRoot);

            return instance;
        }


        /// <summary>
        /// 強制的にウィンドウを閉じる
        /// </summary>
        public void CloseWindow()
        {
            forceClose = true;
        }

        /// <summary>
        /// Lets callers change the message alignment after creation.
        /// </summary>
        public void SetMessagePivot(UIWidget.Pivot pivot)
        {
            Mess.pivot = pivot;
        }

    }
}
