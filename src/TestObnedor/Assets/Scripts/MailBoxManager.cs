/*
 * Mailbox scene that lists the player's saved mail and shows one mail at a time. OnAwake loads the
 * mail text table, and Start builds the list before fading in and sliding MoveRoot in. mailOpen
 * marks the mail read and saves, then fills the labels and slides from the list to the open view.
 * mailClose and delete slide back, with delete first removing the mail and rebuilding the list.
 * openId records which mail is open (-1 for none) and decides what Back does.
 */
namespace Obnedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MailBoxManager : SceneBase
    {
        #region Inspector(Unity Editor)
        [SerializeField]
        private GameObject MoveRoot;

        [SerializeField]
        private GameObject listRoot;

        [SerializeField]
        private GameObject openRoot;

        [SerializeField]
        private UILabel date;

        [SerializeField]
        private UILabel from;

        [SerializeField]
        private UILabel title;

        [SerializeField]
        private UILabel body;

        #endregion

        DataManager dataManager;
        bool bButtonOK;

        /// <summary>
        /// Rows of the mail table keyed by their id column, each row mapping column names such as
        /// title and body to text.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> mailData;
        /// <summary>
        /// -1 means the list is showing; any other value is the index of the open mail in
        /// gameRootData.mailData.
        /// </summary>
        int openId = -1;
        #region プロパティ

        #endregion

        #region 継承メソッド

        #region SceneBase

        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();
            // The table is tab-separated and keyed by its "id" column. Every saved mail id must
            // have a row here, because MailBox and mailOpen index it directly.
            mailData = ObnedorTools.GetDataList("Data/mail", '\t', "id");

            listRoot.SetActive(true);
            openRoot.SetActive(false);
            // MoveRoot starts at x = 720 so that ObjectIn in Start can slide it in.
            MoveRoot.transform.localPosition = new Vector3(720f, 0);
        }

        // Use this for initialization
        private IEnumerator Start()
        {
            // The list is built before the fade so that it is already filled when it first
            // appears.
            MailBox();
            yield return StartCoroutine(FadeIn());

            NetworkPopup.ShowForceServerAccess();
            yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
            // Input is accepted only after the entry slide.
            bButtonOK = true;
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #endregion
        #region プライベートメソッド
        /// <summary>
        /// Rebuilds the list from scratch: old entries are destroyed and one Mail prefab is made
        /// for each non-null saved mail.
        /// </summary>
        void MailBox()
        {
            GameRootData.MailData[] mail = dataManager.gameRootData.mailData;
            ObnedorTools.DestroyChildren(listRoot, null);
            // line counts only the entries made, so null slots leave no gaps in the layout.
            int line = 0;
            int height = 350;
            for (int i = 0; i < mail.Length; i++)
            {
                if (mail[i] != null)
                {
                    Mail m = ObnedorTools.CreateFromResourcePrefabInParent<Mail>("Prefabs/Display/Mail", listRoot);
                    string id = mail[i].id.ToString();
                    m.init(this, line, mailData[id]["character_name"], mail[i].date, nameChange(mailData[id]["title"]), mail[i].read);
                    // Rows go down 120 units from y = 350, so the first three are at 350, 230 and
                    // 110.
                    m.gameObject.transform.localPosition = new Vector3(0, height);
                    line++;
                    height -= 120;
                    Debug.Log(mail[i].toString());
                }
            }
        }
        #endregion
        #region パブリックメソッド
        public IEnumerator mailOpen(int mailId)
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;

            // openId is set first so that delete and Back know which mail is open.
            openId = mailId;
            GameRootData.MailData save = dataManager.gameRootData.mailData[openId];
            save.read = true;
            // The read flag is saved at once, before any animation.
            dataManager.WriteSaveData();

            // The text comes from the table row for the saved id, and only the date comes from the
            // save itself.
            Dictionary<string, string> mail = mailData[save.id.ToString()];
            date.text = save.date;
            from.text = mail["character_name"];
            title.text = nameChange(mail["title"]);
            body.text = nameChange(mail["body"]);

            yield return StartCoroutine(EtcFunctions.ObjectOut(listRoot));
            openRoot.SetActive(true);
            openRoot.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(openRoot));

            // The list is deactivated only after the open view has slid in.
            listRoot.SetActive(false);
        }

        public IEnumerator mailClose()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;

            // Cleared before the animation, so a Back during the slide already goes to Return.
            openId = -1;
            yield return StartCoroutine(EtcFunctions.ObjectOut(openRoot));
            listRoot.SetActive(true);
            listRoot.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(listRoot));

            openRoot.SetActive(false);
        }

        public IEnumerator delete()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;

            // The save is changed and written before the list is rebuilt, so MailBox no longer
            // shows the deleted mail.
            dataManager.gameRootData.removeMailDeta(openId);
            dataManager.WriteSaveData();

            MailBox();

            openId = -1;
            yield return StartCoroutine(EtcFunctions.ObjectOut(openRoot));
            listRoot.SetActive(true);
            listRoot.transform.localPosition = new Vector3(720f, 0);
            yield return StartCoroutine(EtcFunctions.ObjectIn(listRoot));

            openRoot.SetActive(false);
        }

        public IEnumerator Return()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;

            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            // SceneFrom tells the top menu which scene it was reached from.
            dataManager.nextSceneParam["SceneFrom"] = "MailBox";
            SceneChange("TopMenu", FadeType.Now_Now);
        }

        public void Back()
        {
            // An open mail is closed first, and Back leaves the scene only from the list.
            if (openId >= 0)
            {
                StartCoroutine((mailClose()));
            } else {
                StartCoroutine(Return());
            }
        }

        /// <summary>
        /// Replaces the two placeholder tokens with the player's last name and first name in that
        /// order.
        /// </summary>
        private string nameChange(string s)
        {
            s = s.Replace("#一條#", dataManager.gameRootData.lastName);
            return s.Replace("#唯#", dataManager.gameRootData.firstName);
        }
        #endregion

    }
}
