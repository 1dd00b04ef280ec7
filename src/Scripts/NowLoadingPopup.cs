/*
 * A loading screen with a progress bar and a message board. SetCompleteRate scales the bar along
 * x. SetComment sets the text and opens the board by tweening its y scale from 0 to 1.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

namespace Obnedor
{
    public class NowLoadingPopup : MonoBehaviour
    {
        [SerializeField]
        private GameObject Bar;

        [SerializeField]
        private UILabel comment;

        private void Awake()
        {
            // The board starts collapsed to zero height until the first SetComment call.
            comment.transform.parent.localScale = new Vector3(1, 0, 1);

            SetCompleteRate(0);
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetCompleteRate(float rate)
        {
            // rate is used directly as the x scale, so 0.5 halves the bar's width.
            Bar.transform.localScale = new Vector3(rate, 1, 1);
        }

        public void SetComment(string mess)
        {
            comment.text = mess;
            StartCoroutine(OpenMessageBoard());
        }

        private IEnumerator OpenMessageBoard()
        {
            GameObject parent = comment.transform.parent.gameObject;
            parent.transform.localScale = new Vector3(1, 0, 1);
            TweenScale ts = TweenScale.Begin(parent, 0.3f, new Vector3(1, 1, 1));
            // Waits a little longer than the 0.3 s tween, then forces full scale and removes the
            // tween component, so a later call starts from a clean state.
            yield return new WaitForSeconds(0.4f);
            parent.transform.localScale = new Vector3(1, 1, 1);
            Destroy(ts);
        }
    }
}
