/*
 * Closes a window on click and, once its close finishes, sends a named message to a target object.
 * The handler is attached to the window's close-finish event just before closing and detaches
 * itself when called, so it does not stay attached for later closes.
 */
using UnityEngine;

namespace Obnedor
{
    /// <summary>
    /// ボタンが押されたらWindowを閉じ、完了後対象オブジェクトにメッセージ送信する
    /// </summary>
    public class UIButtonWindowClosedToMessage : MonoBehaviour
    {
        /// <summary>
        /// 閉じるウィンドウ
        /// </summary>
        [SerializeField]
        private UIWindow targetWindow;

        /// <summary>
        /// 対象のオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject targetObject;

        /// <summary>
        /// 対象に送信するメッセージ
        /// </summary>
        [SerializeField]
        private string message;

        private void OnClick()
        {
            if (targetWindow != null)
            {
                targetWindow.onCloseFinish += OnWindowClose;
                targetWindow.Close();
            }
        }

        private void OnWindowClose(GameObject go)
        {
            // Detached at the start so this handler is not called again the next time the same
            // window closes.
            targetWindow.onCloseFinish -= OnWindowClose;

            if (!string.IsNullOrEmpty(message))
            {
                // DontRequireReceiver means no error is raised if nothing on the target handles
                // the message.
                targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
