/*
 * Static helpers. ObjectIn and ObjectOut return coroutines that do nothing until passed to
 * StartCoroutine; each moves an object from its current local position to the centre or to x =
 * -720 in 0.3 seconds. The two JSON wrappers return an empty string when MiniJSON throws or gives
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 画面のスライドとJSON文字列化
	/// </summary>
	public static class EtcFunctions
	{
		private const float SlideTime = 0.3f;

		// 右(720,0)から中央へスライド
		public static IEnumerator ObjectIn(GameObject obj)
		{
			return Slide(obj, new Vector3(0f, 0f, 0f));
		}

		// 中央から左へスライド
		public static IEnumerator ObjectOut(GameObject obj)
		{
			return Slide(obj, new Vector3(-720f, 0f, 0f));
		}

		private static IEnumerator Slide(GameObject obj, Vector3 to)
		{
			Vector3 from = obj.transform.localPosition;
			// Progress follows real frame time: at 60 fps about 18 frames pass before t reaches
			// 0.3.
			for (float t = 0f; t < SlideTime; t += Time.deltaTime) {
				obj.transform.localPosition = Vector3.Lerp(from, to, t / SlideTime);
				yield return null;
			}
			// The loop exits before t / SlideTime reaches 1, so this last assignment is what lands
			// the object exactly on the target.
			obj.transform.localPosition = to;
		}

		public static string JSON_serializeL(List<Dictionary<string, object>> list)
		{
			return Serialize(list);
		}

		public static string JSON_serializeD(Dictionary<string, object> dic)
		{
			return Serialize(dic);
		}

		// 失敗したら空文字
		private static string Serialize(object obj)
		{
			try {
				return MiniJSON.Json.Serialize(obj) ?? string.Empty;
			} catch (System.Exception) {
				return string.Empty;
			}
		}
	}
}
