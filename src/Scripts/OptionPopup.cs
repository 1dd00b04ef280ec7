/*
 * An options menu. It spawns sound, wing and name sub-popups under the popup root and opens
 * external pages. It also fetches an inquiry code for the help site, runs a purchase restore and
 * changes to the title scene. Start makes every widget under each OptionButtonRotation invisible.
 * OptionBack runs once: it tells each active button to play its end movement, waits until that
 * many buttons report finished, then destroys the popup.
 */
using UnityEngine;
using System.Collections;
using Obnedor;
using System.Collections.Generic;

namespace Obnedor
{
    public class OptionPopup : MonoBehaviour
    {
        [SerializeField]
        OptionButtonRotation[] Buttons;

        CommonManager commonManager = null;

        /// <summary>
        /// Guards OptionBack, so a second tap cannot start another EndMove.
        /// </summary>
        private bool bEndMove = false;

        public static void Create(GameObject root)
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/OptionPopup", root);
        }

        // Use this for initialization
        void Start()
        {
            commonManager = CommonManager.GetInstance();
            bEndMove = false;

            foreach (OptionButtonRotation go in Buttons)
            {
                UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
                foreach (UIWidget w in widgets)
                {
                    // Every child widget starts fully transparent.
                    w.alpha = 0;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OptionBack()
        {
            if (bEndMove)
            {
                return;
            }
            bEndMove = true;
            StartCoroutine(EndMove());
        }
        private IEnumerator EndMove()
        {
            int MoveCount = 0;
            int MovedCount = 0;
            foreach (OptionButtonRotation go in Buttons)
            {
                if (go.gameObject.activeSelf)
                {
                    go.EndMove();
                    ++MovedCount;
                }
            }
            
            // Each pass counts finished buttons across all of Buttons, inactive ones included. The
            // loop exits once at least as many as were moved report finished; with 3 of 4 active,
            // it exits when any 3 report finished. With no active button, the loop is skipped and
            // the popup is destroyed at once.
            while (MoveCount < MovedCount)
            {
                // Yielding first gives the buttons at least one frame of movement before they are
                // polled.
                yield return null;
                MoveCount = 0;
                foreach (OptionButtonRotation go in Buttons)
                {
                    if (go.isEndMoveFinished())
                    {
                        ++MoveCount;
                    }
                }
            }
            
            Destroy(this.gameObject);
        }

        public void SoundConfig()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/SoundSelectPopup", commonManager.popupRoot);
        }

        public void Wing()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ChangeWingSettingPopup", commonManager.popupRoot);
        }

        public void UserGuide()
        {
            Application.OpenURL(DataManager.URL_UserGuideTop);
        }

        /// <summary>
        /// Returns an IEnumerator, so it runs only when started as a coroutine. On success, the
        /// server's inquirycode is appended to the help-site URL and opened. Any other error type
        /// ends the coroutine without showing anything.
        /// </summary>
        public IEnumerator Email()
        {
            MFRequest req = MFRequest.AttachRequest(this.gameObject);

            Indicator.Show(30);
            // APIアクセス
            yield return StartCoroutine(req.StartRequest("user_inquirycode", string.Empty));
            Indicator.Stop();

            if (req.requestData.errorType == MFRequestErrorType.None ||
                req.requestData.errorType == MFRequestErrorType.ResourceVersion)
            {
                // 成功した場合
                Dictionary<string, object> dic = req.requestData.data.ToSimpleDictionary();
                Application.OpenURL(DataManager.URL_HelpSite + (string)dic["inquirycode"]);
            }
            else {
				yield break;
			}
        }

        public void NameConfig()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/NameConfigPopup", commonManager.popupRoot);
        }

        public void GoHomepage()
        {
            Application.OpenURL(DataManager.URL_HomePageTop);
        }

        public void GoYoutube()
        {
            Application.OpenURL(DataManager.URL_Youtube);
        }

        /// <summary>
        /// Creates a RestorePopup in forced, non-silent mode that asks for confirmation before
        /// restoring. It polls each frame until the RestorePopup reports finished, then destroys
        /// it.
        /// </summary>
        public IEnumerator RestoreData()
        {
            RestorePopup RP = RestorePopup.Create(this.gameObject,
                                                  false,
                                                  true,
                                                  false);
            while (!RP.isFinish())
            {
                yield return null;
            }
            RP.DestroyObject();
        }

        public void Title()
        {
            SceneBase sceneBase = ObnedorTools.FindObject<SceneBase>();
            sceneBase.SceneChange("Title", FadeType.Now_Now);
        }
    }
}
