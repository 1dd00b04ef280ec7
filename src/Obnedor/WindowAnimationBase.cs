/*
 * UIWindow calls Initialize and then runs OpenAnimation when it starts, and runs CloseAnimation on
 * a custom close.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// UIWindow の開閉アニメーションの基底
	/// </summary>
	public abstract class WindowAnimationBase : MonoBehaviour
	{
		public abstract void Initialize();

		public abstract IEnumerator OpenAnimation();

		public abstract IEnumerator CloseAnimation();
	}
}
