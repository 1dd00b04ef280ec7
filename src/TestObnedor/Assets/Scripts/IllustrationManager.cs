/*
 * Gallery scene with four panels inside MoveRoot: a character selection and three still views. A
 * panel change slides the current panel out, places the next one at x = 720, slides it in, and
 * then deactivates the old one. The root field records which panel is showing, and Back uses it to
 * pick the way back. bButtonOK blocks input until the scene has slid in and during each change,
 * and every action also needs DataManager.canDoAfterTouch.
 */
namespace Obnedor
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class IllustrationManager : SceneBase
    {
        #region Inspector(Unity Editor)
        [SerializeField]
        private GameObject MoveRoot;

        [SerializeField]
        private GameObject CharaSelect;

        [SerializeField]
        private GameObject CommonStill;

        [SerializeField]
        private GameObject TamakiStill;

        [SerializeField]
        private GameObject SatoshiStill;

        [SerializeField]
        private UILabel userName;
        #endregion

        /// <summary>
        /// Which panel is showing; chara is the first value, so it is the starting value of root.
        /// </summary>
        private enum current
        {
            chara,
            common,
            tamaki,
            satoshi,
        }
        current root;

        DataManager dataManager;
        /// <summary>
        /// False until the entry slide ends, and false again during each change, so a second tap
        /// during an animation is ignored.
        /// </summary>
        bool bButtonOK;
        #region プロパティ

        #endregion

        #region 継承メソッド

        #region SceneBase

        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();

            // MoveRoot starts at x = 720 so that ObjectIn in Start can slide it into view.
            MoveRoot.transform.localPosition = new Vector3(720f, 0);
        }

        // Use this for initialization
        private IEnumerator Start()
        {
            yield return StartCoroutine(FadeIn());

            // 有効な通信エラーを出す
            NetworkPopup.ShowForceServerAccess();

            yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
            // Input opens only after the whole scene has slid in.
            bButtonOK = true;
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #endregion
        #region パブリックメソッド
        /// <summary>
        /// From a still view Back returns to the character selection, and from the selection it
        /// leaves the scene; each target checks the input gates itself.
        /// </summary>
        public void Back()
        {
            switch (root)
            {
            case current.chara:
                StartCoroutine(Return());
                break;
            case current.common:
                StartCoroutine((fromCommon()));
                break;
            case current.tamaki:
                StartCoroutine((fromTamaki()));
                break;
            case current.satoshi:
                StartCoroutine((fromSatoshi()));
                break;
            }
        }

        /// <summary>
        /// Like the other IEnumerator methods here, this runs only when started as a coroutine, as
        /// Back does.
        /// </summary>
        public IEnumerator Return()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            // bButtonOK is not set back to true here because the scene is being left.
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            // SceneFrom tells the top menu which scene it was reached from.
            dataManager.nextSceneParam["SceneFrom"] = "Illustration";
            SceneChange("TopMenu", FadeType.Now_Now);
        }

        public IEnumerator tamaki()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(CharaSelect));
            // The still is activated and moved to x = 720 before sliding in, so it enters from the
            // same side each time.
            TamakiStill.SetActive(true);
            TamakiStill.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(TamakiStill));
            // The selection is deactivated only after the still has fully slid in, so the panels
            // overlap during the move.
            CharaSelect.SetActive(false);

            // root is set before input opens again, so the next Back already goes back from this
            // still.
            root = current.tamaki;
            bButtonOK = true;
        }

        public IEnumerator satoshi()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(CharaSelect));
            SatoshiStill.SetActive(true);
            SatoshiStill.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(SatoshiStill));
            CharaSelect.SetActive(false);

            root = current.satoshi;
            bButtonOK = true;
        }

        public IEnumerator common()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            // The name is set before the still appears, e.g. lastName "A" and firstName "B" give
            // "A B".
            userName.text = dataManager.gameRootData.lastName + " " + dataManager.gameRootData.firstName;
            yield return StartCoroutine(EtcFunctions.ObjectOut(CharaSelect));
            CommonStill.SetActive(true);
            CommonStill.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(CommonStill));
            CharaSelect.SetActive(false);

            root = current.common;
            bButtonOK = true;
        }

        public IEnumerator fromTamaki()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(TamakiStill));
            // The selection is activated and set at x = 720 before sliding back in.
            CharaSelect.SetActive(true);
            CharaSelect.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(CharaSelect));
            TamakiStill.SetActive(false);

            // Back on the selection, so the next Back leaves the scene.
            root = current.chara;
            bButtonOK = true;
        }

        public IEnumerator fromSatoshi()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(SatoshiStill));
            CharaSelect.SetActive(true);
            CharaSelect.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(CharaSelect));
            SatoshiStill.SetActive(false);

            root = current.chara;
            bButtonOK = true;
        }

        public IEnumerator fromCommon()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
            bButtonOK = false;

            yield return StartCoroutine(EtcFunctions.ObjectOut(CommonStill));
            CharaSelect.SetActive(true);
            CharaSelect.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(CharaSelect));
            CommonStill.SetActive(false);

            root = current.chara;
            bButtonOK = true;
        }
        #endregion

    }
}
