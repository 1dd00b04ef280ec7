/*
 * Button handler that slides the current chapter page out and the next one in. Both roots must be
 * assigned, since neither is null-checked.
 */
using UnityEngine;

namespace Obnedor
{
    public class NextChapterList : MonoBehaviour
    {
        [SerializeField] private ChapterList currentRoot;
        [SerializeField] private ChapterList nextRoot;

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
        public void nextList()
        {
            currentRoot.animationOut();
            nextRoot.animationIn();
        }
        #endregion
    }
}
