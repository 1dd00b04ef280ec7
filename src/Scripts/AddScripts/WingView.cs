/*
 * Shows the wing count as a row of sprites: the first WingNum sprites use spriteNameOn and the
 * rest spriteNameOff. Update calls reflesh every frame, but sprites are rewritten only when the
 * count changes.
 */
using UnityEngine;

namespace Obnedor
{
    public class WingView : MonoBehaviour
    {
        [SerializeField] private UISprite[] wingSprites;
        public string spriteNameOn;
        public string spriteNameOff;

        private DataManager dataManager;
        /// <summary>
        /// Starts at -1 so the first reflesh always draws, since no count is negative.
        /// </summary>
        private int num = -1;

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
            dataManager = DataManager.GetDataManager();
        }

        // Update is called once per frame
        void Update()
        {
            reflesh();
        }
        #endregion

        #region UI
        public void reflesh()
        {
            if (num != dataManager.limiterItems.WingNum)
            {
                num = dataManager.limiterItems.WingNum;
                for (int i = 0; i < wingSprites.Length; i++)
                {
                    // Example: 5 sprites with WingNum 3 give three on and two off. A count above
                    // the sprite count turns all of them on.
                    if (i < num)
                    {
                        wingSprites[i].spriteName = spriteNameOn;
                    }
                    else
                    {
                        wingSprites[i].spriteName = spriteNameOff;
                    }
                    wingSprites[i].MakePixelPerfect();
                }
            }
        }
        #endregion
    }
}
