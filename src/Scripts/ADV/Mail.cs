/*
 * One row in a mail list. init stores the manager and mail id, fills the from, date and title
 * labels, and shows the new or read icon according to open. read starts the manager's mailOpen
 * coroutine and switches the icon to read immediately, without waiting for the coroutine.
 */
using UnityEngine;

namespace Obnedor
{
    public class Mail : MonoBehaviour
    {
        [SerializeField] private GameObject iconNew;
        [SerializeField] private GameObject iconRead;

        [SerializeField] private UILabel fromLabel;
        [SerializeField] private UILabel dateLabel;
        [SerializeField] private UILabel titleLabel;

        private MailBoxManager postManager;
        private int mailId;

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
        #endregion

        #region UI
        public void init(MailBoxManager manager, int mailId, string from, string date, string title, bool open)
        {
            postManager = manager;
            this.mailId = mailId;
            fromLabel.text = from;
            dateLabel.text = date;
            titleLabel.text = title;
            iconNew.SetActive(!open);
            iconRead.SetActive(open);
        }
        public void read()
        {
            // The coroutine runs on this component, so it stops if this object is disabled or
            // destroyed.
            StartCoroutine(postManager.mailOpen( mailId));
            iconNew.SetActive(false);
            iconRead.SetActive(true);
        }
        #endregion
    }
}
