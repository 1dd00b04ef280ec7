/*
 * Shows a scrollable present-history popup. On start it requests the history from the server
 * through an APICallPresentHistory component. It then either shows an error dialog whose OK closes
 * this window without animation, or fills the label with the returned message, makes the drag view
 * draggable and stores the returned count in the system save data. buttonClose hides the scroll
 * view before closing the window.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

namespace Obnedor
{
    public class LogPopup : MonoBehaviour
    {
        [SerializeField]
        private UIWindow window;

        [SerializeField]
        private UILabel label;

        [SerializeField]
        private GameObject dragView;

        [SerializeField]
        private UIScrollView scroll;

        private DataManager dataManager;

        // Use this for initialization
        IEnumerator Start()
        {
            string message = string.Empty;
            dataManager = DataManager.GetDataManager();

            //ここでAPI叩いてメッセージ受け取る処理
            Indicator.Show(30);
            APICallPresentHistory api = this.gameObject.AddComponent<APICallPresentHistory>();
            // Start runs as a coroutine, so the popup waits here for the request before reading
            // responseType. Any response type other than Error and NoError falls through both
            // branches and leaves the label unchanged.
            yield return StartCoroutine(api.Call());
            Indicator.Stop();
					
			//通信エラー
			if (api.responseType == APICallPresentHistory.ResponseType.Error)
			{
				TwoButtonPopup TW = TwoButtonPopup.Create();
				TW.SetTexts("錯誤", "發生了通信錯誤\n請在通信安定的狀態下再次嘗試");
				TW.SetButtonLeft("OK", () => { window.Close(UIWindow.AnimationType.NoAnimation); });
			}
			else if (api.responseType == APICallPresentHistory.ResponseType.NoError)
			{
				// An empty message is replaced with a placeholder so the label is never blank.
				message = api.GetMessage;
				//データが無い場合
				if (message.Length <= 0) message = "No Data\n";
				label.text = message;
				NGUITools.AddWidgetCollider(dragView);
				dataManager.systemSaveData.SetPresentHistoryCount(api.GetCount);
                // This comes after the text is set, so the scroll position is recomputed for the
                // new content.
                scroll.ResetPosition();
			}
        }

        // Update is called once per frame
        void Update()
        {
        }

        void buttonClose()
        {
            scroll.gameObject.SetActive(false);
            window.Close();
        }
    }
}
