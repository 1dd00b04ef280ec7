/*
 * A sliding page of chapter buttons that switches touch on or off for its listed children and
 * colliders. animationIn turns touch off and slides the page in from x=720 over 0.3 s. It
 * registers this page as current with the manager, and touch comes back when the tween finishes.
 * animationOut turns touch off and slides to x=-720, then deactivates the object. back swaps to
 * backRoot when one is set.
 */
using UnityEngine;

namespace Obnedor
{
    public class ChapterList : touchEnabledBase
    {
        [SerializeField] private ChapterJumpManager manager;
        /// <summary>
        /// Page to return to. Null marks a top page, and back then returns false without animating.
        /// </summary>
        [SerializeField] private ChapterList backRoot;

        public touchEnabledBase[] touchEnabledList;
        public Collider[] colliderList;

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

        #region touchEnabledBase
        public override void touchEnabled()
        {
            for (int i = 0; i < touchEnabledList.Length; i++)
            {
                touchEnabledList[i].touchEnabled();
            }
            for (int i = 0; i < colliderList.Length; i++)
            {
                colliderList[i].enabled = true;
            }
        }
        public override void touchDisabled()
        {
            for (int i = 0; i < touchEnabledList.Length; i++)
            {
                touchEnabledList[i].touchDisabled();
            }
            for (int i = 0; i < colliderList.Length; i++)
            {
                colliderList[i].enabled = false;
            }
        }
        #endregion

        #region UI
        public void animationIn()
        {
            touchDisabled();

            gameObject.gameObject.SetActive(true);
            gameObject.transform.localPosition = new Vector3(720f, 0, 0);
            TweenPosition tp = TweenPosition.Begin(gameObject, 0.3f, Vector3.zero);
            // Both keys have zero tangents, giving an ease-in-out from 0 to 1.
            tp.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
            // Clearing drops any finish callback left by an earlier tween on this object, so an
            // in-tween cannot also trigger SetNonActive.
            tp.onFinished.Clear();
            // Bound by method name, so renaming touchEnabled silently breaks re-enabling touch.
            tp.AddOnFinished(new EventDelegate(this, "touchEnabled"));
            manager.setCurrent(this);
        }
        
        public void animationOut()
        {
            touchDisabled();

            TweenPosition tp = TweenPosition.Begin(gameObject, 0.3f, new Vector3(-720f, 0, 0));
            tp.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
            tp.onFinished.Clear();
            tp.AddOnFinished(new EventDelegate(this, "SetNonActive"));
        }

        public void SetNonActive()
        {
            gameObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns whether a previous page existed and the transition was started.
        /// </summary>
        public bool back()
        {
            if( backRoot != null)
            {
                animationOut();
                backRoot.animationIn();
                return true;
            }
            return false;
        }
        #endregion
    }
}
