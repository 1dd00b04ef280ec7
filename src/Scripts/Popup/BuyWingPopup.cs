/*
 * Presents three choices (buy one wing, go to the shop, go to the menu) and hands each one to the
 * UseWingOperation passed to InitParameter. Each handler first closes the popup with the scale
 * animation and then delegates, so the popup starts closing before the chosen action begins.
 */
namespace Obnedor
{
    using UnityEngine;

    public class BuyWingPopup : MonoBehaviour
    {
        #region private プロパティ

        #region Unity Inspector

        #endregion

        private UseWingOperation UWO;
        private UIWindow window;

        #endregion

        #region 継承メソッド

        // Use this for initialization
        private void Awake()
        {
            // Cached in Awake so the handlers can close the window even if they run before Start.
            window = GetComponent<UIWindow>();
        }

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
        /// <summary>
        /// Must be set before any button is pressed, since every handler calls UWO.
        /// </summary>
        public void InitParameter(UseWingOperation uwo)
        {
            UWO = uwo;
        }

        public void OnBuy()
        {
            window.Close(UIWindow.AnimationType.Scale);
            UWO.BuyOneWing();
        }

        public void OnShop()
        {
            window.Close(UIWindow.AnimationType.Scale);
            UWO.GotoShop();
        }

        public void OnMenu()
        {
            window.Close(UIWindow.AnimationType.Scale);
            UWO.GotoMenu();
        }

        #endregion
        #region プライベートメソッド
        #endregion
    }
}
