/*
 * Shows a block of log text in a scrollable popup window. SetLogText loads and sizes the text and
 * hides the label, and Start, which runs after it, shows the label again and scrolls only when the
 * text is taller than the visible area. OnOK clears the text and closes the window, and the
 * callback given to SetLogText is hooked to that window's onCloseFinish event.
 */
namespace Obnedor
{
    using UnityEngine;
    using System;

    public class BackLogPopup : MonoBehaviour
    {
        #region private プロパティ
        private UIWindow window;
        #endregion

        #region Unity Inspector

        [SerializeField]
        private UILabel LogText;
        #endregion

        #region 継承メソッド

        // Use this for initialization
        private void Start()
        {
            window = GetComponent<UIWindow>();

            var panel = GetComponentInChildren<UIPanel>();
            // NGUI's clipRange holds center x and y, then width and height, so w is the visible
            // height that the label height is checked against.
            Vector4 rect = panel.clipRange;

            LogText.alpha = 1f;

            // 画面に表示しきれる量の場合はスクロールを移動して先頭を表示する必要なし
            if (LogText.height <= rect.w) return;
            var sb = GetComponentInChildren<UIScrollBar>();
            sb.value = 1f;
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #region イベントハンドラ
        public void OnOK()
        {
            LogText.text = string.Empty;
            window.Close();
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// テスト文面を設定
        /// </summary>
        /// <param name="Text">テスト文面</param>
        public void SetLogText(string Text,int fontSize, System.Action<GameObject> callback)
        {
            LogText.trueTypeFont = ScenarioEngine.Setting.text.dynamicFont;

			int cnt = 0;
			for(int i = 0; i < Text.Length; i++){
				string c = Text.Substring(i,1);

				if(c.CompareTo("\n") == 0){
					cnt++;
				}
			}

            LogText.fontSize = fontSize;
            LogText.text = Text;
            // The height is the newline count times the font size: "a\nb\nc" at size 30 has 2
            // newlines, so the height is 60.
            LogText.height = cnt * LogText.fontSize;
			
            LogText.alpha = 0f;

            NGUITools.AddWidgetCollider(LogText.transform.parent.gameObject);

            // GetComponent is used here because the window field is only set in Start; each call
            // adds the callback one more time.
            GetComponent<UIWindow>().onCloseFinish += callback;

            var dv = GetComponentInChildren<UIScrollView>();
            // ResetPosition only runs when a UIScrollView exists among the children.
            if (dv) dv.ResetPosition();
        }
        #endregion
    }
}
