/*
 * Passes each message unchanged to Unity's Debug.Log.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// デバッグ用ログ出力
	/// </summary>
	public static class DeviceConsole
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
