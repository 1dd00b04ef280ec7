/*
 * Shows the explanation panel for one shop item by activating the matching entry in Items. Start,
 * Update and OnOK do nothing.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class ShopItemExplainPopup : MonoBehaviour
    {

        [SerializeField]
        private GameObject[] Items;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// IDs 100 to 106 map to Items indices 0 to 6, and 108 maps to index 7. Any other ID
        /// activates nothing. Panels are never deactivated here, so two calls with different IDs
        /// leave both panels visible. Items needs at least eight entries to handle ID 108.
        /// </summary>
        public void SetItemID(string iID)
        {
            switch (iID)
            {
                case "100" :
                    this.Items[0].SetActive(true);
                    break;
                case "101" :
                    this.Items[1].SetActive(true);
                    break;
                case "102" :
                    this.Items[2].SetActive(true);
                    break;
                case "103" :
                    this.Items[3].SetActive(true);
                    break;
                case "104" :
                    this.Items[4].SetActive(true);
                    break;
                case "105" :
                    this.Items[5].SetActive(true);
                    break;
                case "106" :
                    this.Items[6].SetActive(true);
                    break;
                    case "108" :
                    this.Items[7].SetActive(true);
                    break;
                

            }
        }

        public void OnOK()
        {

        }

    }
}
