/*
 * A dialog whose OK and Cancel both just close the window.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

namespace Obnedor
{
    public class RecoveryPopup : MonoBehaviour
    {
        UIWindow window;

        // Use this for initialization
        void Start()
        {

            window = GetComponent<UIWindow>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Declared as coroutines that end immediately. The window is cached in Start, so these
        /// need Start to have run.
        /// </summary>
        public IEnumerator OnOK()
        {
            window.Close();
            yield break;
        }

        public IEnumerator OnCancel()
        {
            window.Close();
            yield break;
        }
    }
}
