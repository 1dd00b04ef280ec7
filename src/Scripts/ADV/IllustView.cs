/*
 * Enlarged viewer for a thumbnail's stills. init copies the names and shows the first image. It
 * places the tween start at the thumbnail's x and y and plays the position and scale tweens
 * forward. Each click advances one image, and after the last it plays both tweens in reverse.
 * endAnime flips open on every call and hides the object when open was already set.
 */
using UnityEngine;

namespace Obnedor
{
    public class IllustView : MonoBehaviour
    {
        [SerializeField] private UITexture texture;
        [SerializeField] private TweenPosition tp;
        [SerializeField] private TweenScale ts;

        private string[] stillNames;
        private int index;
        private bool open;


        #region MonoBehaviour
        // Use this for initialization
        void Awake()
        {
            stillNames = new string[0];
            index = 0;
            open = false;
            gameObject.SetActive(false);
        }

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
        public void init(StillThum thum)
        {
            index = 0;
            stillNames = thum.stillNames;
            // stillNames must hold at least one name, or this index is out of range.
            texture.mainTexture = StillThum.loadTexture(stillNames[index]);
            Vector3 localPos = thum.gameObject.transform.localPosition;
            // Keeps this view's own z while taking the thumbnail's x and y, so the zoom starts
            // from the thumbnail.
            tp.gameObject.transform.localPosition = new Vector3(localPos.x, localPos.y, gameObject.transform.localPosition.z);
            tp.SetStartToCurrentValue();
            tp.PlayForward();
            ts.PlayForward();
            gameObject.SetActive(true);
        }
        public void endAnime()
        {
            if (open)
            {
                open = false;
                gameObject.SetActive(false);
            }
            else
            {
                open = true;
            }
        }
        public void click()
        {
            index++;
            // Example with two names: init shows name 0, the first click shows name 1, and the
            // second click (index 2) starts the closing tweens.
            if( index < stillNames.Length)
            {
                texture.mainTexture = StillThum.loadTexture(stillNames[index]);
            }
            else
            {
                tp.PlayReverse();
                ts.PlayReverse();
            }
        }
        #endregion
    }
}
