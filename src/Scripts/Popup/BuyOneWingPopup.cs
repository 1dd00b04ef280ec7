/*
 * Forwards the OK and Cancel buttons of a buy-one-wing prompt to the UseWingOperation given
 * through InitParameter.
 */
namespace Obnedor
{
    using UnityEngine;

    /// <summary>
    /// Buttons only forward to UWO, which decides what buying or declining does.
    /// </summary>
    public class BuyOneWingPopup : MonoBehaviour
    {
        #region private プロパティ

        #region Unity Inspector

        #endregion

        private UseWingOperation UWO;

        #endregion

        #region 継承メソッド

        // Use this for initialization
        private void Awake()
        {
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
        /// Must be called before either button is pressed, because both handlers go through UWO.
        /// </summary>
        public void InitParameter(UseWingOperation uwo)
        {
            UWO = uwo;
        }

        public void OnOK()
        {
            UWO.BuyAndUseOneWing();
        }

        public void OnCancel()
        {
            UWO.NotBuyWing();
        }
        #endregion
        #region プライベートメソッド
        #endregion
    }
}
