/*
 * Create loads the scene at once with Application.LoadLevel, whatever the type, and returns a new
 * SceneLoader with no state.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 幕を使わずにシーンを読み込む
	/// </summary>
	public class SceneLoader
	{
		public enum LoadType
		{
			Change,
		}

		public static SceneLoader Create(string scene, LoadType type)
		{
			Application.LoadLevel(scene);
			return new SceneLoader();
		}
	}
}
