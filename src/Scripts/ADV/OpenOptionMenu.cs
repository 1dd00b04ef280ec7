/*
 * Toggles the option popup. When no popup is held, it instantiates the OptionPopup prefab under
 * this object and keeps its component. Otherwise it calls OptionBack and forgets the reference.
 */
using UnityEngine;

namespace Obnedor
{
    public class OpenOptionMenu : MonoBehaviour
    {
        private OptionPopup optionPopup;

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
        public void Option()
        {
            if (optionPopup == null)
            {
                GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/OptionPopup", gameObject);
                optionPopup = obj.GetComponent<OptionPopup>();
            }
            else
            {
                // Clearing the reference makes the next call create a fresh popup.
                optionPopup.OptionBack();
                optionPopup = null;
            }
        }
        #endregion
    }
}
