/*
 * Toggles the sound setting. Awake shows either the ON or the OFF indicator to match the saved
 * flag. SoundON and SoundOFF swap the indicators and write the flag back through
 * systemSaveData.setSound.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class SoundSelectPopup : MonoBehaviour
    {
        [SerializeField]
        GameObject StateON;

        [SerializeField]
        GameObject StateOFF;

        private CommonManager commonManager;
        private DataManager dataManager;

        // Use this for initialization
        void Awake()
        {
            // Both indicators are hidden first, so exactly one ends up active whatever the
            // prefab's initial state.
            StateON.SetActive(false);
            StateOFF.SetActive(false);
            commonManager = CommonManager.GetInstance();
            // Resolved in Awake, so SoundON and SoundOFF can use it even before Start has run.
            dataManager = commonManager.GetOptionManager<DataManager>();
            if (dataManager.systemSaveData.Sound)
            {
                StateON.SetActive(true);
            }
            else
            {
                StateOFF.SetActive(true);
            }
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SoundON()
        {
            StateON.SetActive(true);
            StateOFF.SetActive(false);
            dataManager.systemSaveData.setSound(true);
        }

        public void SoundOFF()
        {
            StateON.SetActive(false);
            StateOFF.SetActive(true);
            dataManager.systemSaveData.setSound(false);
        }

        public void OnClose()
        {
        }
    }
}
