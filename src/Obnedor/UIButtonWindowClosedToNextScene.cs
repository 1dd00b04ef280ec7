/*
 * Closes a window on click and, after its close finishes, changes to the configured scene through
 * SceneLoader.
 */
using UnityEngine;

namespace Obnedor
{
    /// <summary>
    /// ボタンが押されたらWindowを閉じ、指定シーンに遷移する
    /// </summary>
    public class UIButtonWindowClosedToNextScene : MonoBehaviour
    {
        /// <summary>
        /// 閉じるウィンドウ
        /// </summary>
        [SerializeField]
        private UIWindow target;

        /// <summary>
        /// 遷移先のシーン
        /// </summary>
        [SceneName]
        public string nextScene;

        private void OnClick()
        {
            if (target != null)
            {
                // Attached before Close is called so that the finish notification of this close
                // reaches the handler.
                target.onCloseFinish += OnWindowClose;
                target.Close();
            }
        }

        private void OnWindowClose(GameObject go)
        {
            // Detached first so that a later close of the same window does not trigger another
            // scene change.
            target.onCloseFinish -= OnWindowClose;
            SceneLoader.Create(nextScene, SceneLoader.LoadType.Change);
        }
    }
}
