/*
 * In-game menu popup whose buttons open the back log, open the user guide, return to the top menu
 * or close. The back log, guide and close buttons first run the cancel callback set through
 * SetCancelCallback, and the back log request goes to the GameMain object through SendMessage.
 * MainMenu changes scene without running the callback.
 */
namespace Obnedor
{
    using System;
    using UnityEngine;

    public class GameMenuPopup : MonoBehaviour
    {
        private SceneBase sceneBase;
        private CommonManager commonManager;

        [SerializeField]
        UILabel capterLabel;

        private GameObject GameMain;

        private Action cancelCallback;

        private void Start()
        {
             sceneBase = ObnedorTools.FindObject<SceneBase>();
             commonManager = CommonManager.GetInstance();
        }
        private void Update()
        {
        }

        public void BackLog()
        {
            // The callback runs before the message, so whatever it does to the menu has already
            // happened when the back log opens.
            DoCallback();

            // Without an object set by setGameMainObject, only the callback runs.
            if (GameMain != null)
            {
                GameMain.SendMessage("BackLogButton");
            }

        }

        public void UserGuide()
        {
            DoCallback();
            Application.OpenURL(DataManager.URL_UserGuideTop);
        }

        public void MainMenu()
        {
            sceneBase.SceneChange("TopMenu", FadeType.Normal);
        }
        public void Close()
        {
            DoCallback();
        }

        public void setGameMainObject(GameObject go)
        {
            GameMain = go;
        }

        public void SetCancelCallback(Action callback)
        {
            cancelCallback = callback;
        }

        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        private void DoCallback()
        {
            if (cancelCallback != null)
            {
                cancelCallback();
            }
        }

        public void setText(string s)
        {
            capterLabel.text = s;
        }
    }
}
