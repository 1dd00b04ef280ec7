/*
 * Closes the assigned window when the button is clicked; nothing happens if no window is assigned.
 */
using UnityEngine;

namespace Obnedor
{
    /// <summary>
    /// ボタンが押されたらWindowを閉じる
    /// </summary>
    public class UIButtonWindowClose : MonoBehaviour
    {
        public UIWindow window;

        private void OnClick()
        {
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
