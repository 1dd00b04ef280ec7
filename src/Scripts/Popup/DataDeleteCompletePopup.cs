/*
 * Tells the player that data deletion finished, and closes its own window on OK.
 */
namespace Obnedor
{
    using UnityEngine;

    public class DataDeleteCompletePopup : MonoBehaviour
    {
        #region private プロパティ
        #region Unity Inspector
        #endregion
        private UIWindow window;
        #endregion

        #region 継承メソッド

        // Use this for initialization
        private void Start()
        {
            // The window is looked up in Start, so OnOK relies on Start having run.
            window = GetComponent<UIWindow>();
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region パブリックメソッド
        public void OnOK()
        {
            window.Close();
        }
        #endregion
        #region プライベートメソッド
        #endregion
    }
}
