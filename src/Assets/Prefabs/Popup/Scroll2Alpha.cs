/*
 * Copies the alpha of a UILabel on this object, driven by its TweenAlpha, onto lists of labels,
 * sprites and textures, and copies its tweened local position onto a root object. Awake disables
 * the colliders, and they are re-enabled once the tween has ended. OnTweenEnd sets a counter to 1,
 * and Update increments it every frame after that. Copying stops once the counter reaches 2.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class Scroll2Alpha : MonoBehaviour
    {
        [SerializeField]
        GameObject Root;

        [SerializeField]
        BoxCollider[] Colliders;

        [SerializeField]
        UILabel[] Texts;

        [SerializeField]
        UISprite[] Sprites;

        [SerializeField]
        UITexture[] Textures;

        private TweenAlpha TA;
        private TweenPosition TP;

        private UILabel myAlpha;

		/// <summary>
		/// 0 while the tween runs. OnTweenEnd sets it to 1, and Update then counts frames upward
		/// from there.
		/// </summary>
		private int TweenEndCounter = 0;

        // Use this for initialization

        void Awake()
        {
            TA = this.GetComponent<TweenAlpha>();
            TP = this.GetComponent<TweenPosition>();
            myAlpha = this.GetComponent<UILabel>();

            foreach (BoxCollider box in Colliders)
            {
                box.enabled = false;
            }

            // Starting from the tweens' from values means the first Update copies the initial look
            // rather than the prefab's.
            myAlpha.alpha = TA.from;
            this.transform.localPosition = TP.from;
        }
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Copying still runs on the frame when the counter is 1, so the final tween values
            // reach every target. Trace: OnTweenEnd sets 1, the next Update copies and moves to 2,
            // and the Update after that skips copying and enables the colliders.
            if (TweenEndCounter < 2)
            {
                if (Root != null)
                {
                    Root.transform.localPosition = this.transform.localPosition;
                }

                foreach (UILabel label in Texts)
                {
                    label.alpha = myAlpha.alpha;
                }

                foreach (UISprite sprite in Sprites)
                {
                    sprite.alpha = myAlpha.alpha;
                }

                foreach (UITexture texture in Textures)
                {
                    texture.alpha = myAlpha.alpha;
                }
            }

            // This is reached on exactly one frame, the one after the last copy, so colliders
            // become active only when the fade is complete.
            if (TweenEndCounter == 2)
            {
                foreach (BoxCollider box in Colliders)
                {
                    box.enabled = true;
                }
            }

			if ( TweenEndCounter > 0 )
			{
				TweenEndCounter ++;
			}
        }

        public void OnTweenEnd()
        {
            TweenEndCounter = 1;
        }

    }
}
