/*
 * Base for scene scripts: Awake stores the CommonManager and then calls OnAwake, and SceneChange
 * runs one fade-out and load per instance. The coroutines poll commonManager.fadeVeil each frame
 * until it is gone or reaches FullFilling.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// シーン管理クラスの基底（フェードとシーン遷移）
	/// </summary>
	public class SceneBase : MonoBehaviour
	{
		protected CommonManager commonManager;

		private bool isSceneChanging = false;

		void Awake()
		{
			commonManager = CommonManager.GetInstance();
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}

		/// <summary>
		/// フェードイン（幕が無ければ何もしない）
		/// </summary>
		protected IEnumerator FadeIn()
		{
			// Waits only when FadeIn returns true, and then until the veil object is gone.
			if (commonManager.FadeIn()) {
				while (commonManager.fadeVeil != null) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// フェードアウトしてからシーンを読み込む
		/// </summary>
		protected IEnumerator FadeOut(FadeType type, string scene)
		{
			commonManager.FadeOut(type);
			while (commonManager.fadeVeil != null && commonManager.fadeVeil.state != FadeVeilBase.State.FullFilling) {
				yield return null;
			}
			Application.LoadLevel(scene);
		}

		/// <summary>
		/// シーン遷移（毎フレーム呼ばれても一度だけ実行）
		/// </summary>
		public void SceneChange(string scene, FadeType type)
		{
			// The flag is never reset, so later calls on this instance are ignored, even after the
			// load.
			if (isSceneChanging) return;
			isSceneChanging = true;
			StartCoroutine(SceneChangeExec(scene, type));
		}

		private IEnumerator SceneChangeExec(string scene, FadeType type)
		{
			// フェードイン中の幕が消えるまで待つ（フェードインされずに残った幕は待たない）
			while (commonManager.fadeVeil != null && commonManager.fadeVeil.state != FadeVeilBase.State.FullFilling) {
				yield return null;
			}
			yield return StartCoroutine(FadeOut(type, scene));
		}
	}
}
