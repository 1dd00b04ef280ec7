/*
 * Shows the player's crystal count in a label, re-read from DataManager every frame so spends made
 * elsewhere appear at once.
 */
using UnityEngine;

namespace Obnedor
{
    public class CrystalView : MonoBehaviour
    {
        [SerializeField] private UICustomFontLabel label;

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
            reflesh();
        }

        // Update is called once per frame
        void Update()
        {
            reflesh();
        }
        #endregion


        #region UI
        /// <summary>
        /// Fetches the DataManager on each call instead of caching it.
        /// </summary>
        public void reflesh()
        {
            DataManager dataManager = DataManager.GetDataManager();
            label.text = dataManager.limiterItems.CrystalNum.ToString();
        }
        #endregion
    }
}
