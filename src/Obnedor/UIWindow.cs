/*
 * Opens a popup with its WindowAnimationBase, if it has one, and then raises onOpenFinish. Close
 * runs the chosen close animation, raises onCloseFinish and destroys the object. isClosing makes
 * Close run only once and keeps a window closed during opening from raising onOpenFinish.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// ポップアップのルート：Startで開き、Closeで閉じて破棄する
	/// </summary>
	public class UIWindow : MonoBehaviour
	{
		public enum AnimationType
		{
			Scale,
			NoAnimation,
			CustomAnimation,
		}

		private const float ScaleTime = 0.2f;

		public event Action<GameObject> onOpenFinish;
		public event Action<GameObject> onCloseFinish;

		private bool isClosing = false;

		IEnumerator Start()
		{
			WindowAnimationBase anim = GetComponent<WindowAnimationBase>();
			if (isClosing) yield break;
			if (anim != null) {
				anim.Initialize();
				yield return StartCoroutine(anim.OpenAnimation());
			}
			if (!isClosing && onOpenFinish != null) {
				onOpenFinish(gameObject);
			}
		}

		public void Close()
		{
			Close(AnimationType.Scale);
		}

		public void Close(AnimationType type)
		{
			if (isClosing) return;
			isClosing = true;
			StartCoroutine(CloseExec(type));
		}

		private IEnumerator CloseExec(AnimationType type)
		{
			// NoAnimation goes straight to the callback and destroy; CustomAnimation does the same
			// when there is no WindowAnimationBase.
			if (type == AnimationType.CustomAnimation) {
				WindowAnimationBase anim = GetComponent<WindowAnimationBase>();
				if (anim != null) {
					yield return StartCoroutine(anim.CloseAnimation());
				}
			} else if (type == AnimationType.Scale) {
				Vector3 scale = transform.localScale;
				// Shrinks x and y linearly over 0.2 s of frame time and keeps z; at t = 0.1 the
				// scale is half the start.
				for (float t = 0.0f; t < ScaleTime; t += Time.deltaTime) {
					float rate = 1.0f - t / ScaleTime;
					transform.localScale = new Vector3(scale.x * rate, scale.y * rate, scale.z);
					yield return null;
				}
			}
			if (onCloseFinish != null) {
				onCloseFinish(gameObject);
			}
			Destroy(gameObject);
		}
	}
}
