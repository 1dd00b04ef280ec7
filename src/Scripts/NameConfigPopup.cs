/*
 * Edits the player's last and first name. Start loads both names from gameRootData. Update
 * normalizes each field once it is no longer selected. submit copies non-empty values back and
 * writes the save data.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class NameConfigPopup : MonoBehaviour
    {
        [SerializeField]
        private UIInput lastName;

        [SerializeField]
        private UIInput firstName;

        private DataManager dataManager;
        

        // Use this for initialization
        void Start()
        {
            dataManager = DataManager.GetDataManager();
            lastName.value = dataManager.gameRootData.lastName;
            firstName.value = dataManager.gameRootData.firstName;
        }

        // Update is called once per frame
        void Update()
        {

            // Checked only while the field is not selected, so the user can type freely.
            // Afterwards an empty field gets the default name, and anything over 5 characters is
            // cut to its first 5; for example, a 7-character name keeps 5.
            if (!lastName.isSelected)
            {
                if (string.IsNullOrEmpty(lastName.value))
                {
                    lastName.value = "一條";
                }
                else if (lastName.value.Length > 5)
                {
                    lastName.value = lastName.value.Substring(0, 5);
                }
            }
            if (!firstName.isSelected)
            {
                if (string.IsNullOrEmpty(firstName.value))
                {
                    firstName.value = "唯";
                }else if(firstName.value.Length > 5)
                {
                    firstName.value = firstName.value.Substring(0, 5);
                }
            }
        }

        public void submit()
        {
            // Empty values are skipped, so a blank field does not erase the stored name. The save
            // data is written either way.
            if (!string.IsNullOrEmpty(lastName.value))
            {
                dataManager.gameRootData.lastName = lastName.value;
            }

            if (!string.IsNullOrEmpty(firstName.value))
            {
                dataManager.gameRootData.firstName = firstName.value;
            }

            dataManager.WriteSaveData();
        }
    }
}
