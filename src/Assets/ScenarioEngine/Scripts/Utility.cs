/*
 * Collects shared helpers on one singleton component. They cover building colors from integers or
 * strings, timed callbacks, loading resource prefabs, a shared white sprite atlas, and MiniJSON
 * conversion. Delay runs coroutines on the singleton. DelayUpdate queues items that the
 * singleton's Update runs once their end time has passed. The JSON helpers expect MiniJSON's
 * Dictionary<string, object> and List<object> shapes, and return empty collections for null or any
 * other shape.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace ScenarioEngine
{
	public class Utility : Singleton<Utility>
	{
		private const int COLOR_MAX_INT = 255;
		private const float COLOR_MAX_FLOAT = 255f;
		private UIAtlas whiteAtlas;
		/// <summary>
		/// Pending DelayUpdate callbacks in insertion order. removeList holds the items that fired
		/// this frame until they are taken out.
		/// </summary>
		private LinkedList<DelayItem> delayUpdateList = new LinkedList<DelayItem>();
		private LinkedList<DelayItem> removeList = new LinkedList<DelayItem>();

		public static Color CreateColor(int red, int green, int blue)
		{
			return CreateColor(red, green, blue, COLOR_MAX_INT);
		}

		public static Color CreateColor(int red, int green, int blue, int alpha)
		{
			// Each channel is divided by 255, so 0 maps to 0, 255 to 1, and 128 to about 0.502.
			return new Color(red / COLOR_MAX_FLOAT, green / COLOR_MAX_FLOAT, blue / COLOR_MAX_FLOAT, alpha / COLOR_MAX_FLOAT);
		}

		public static Color CreateColorFromCammaString(string color)
		{
			return CreateColorFromCammaString(color, 10);
		}

		public static Color CreateColorFromCammaString(string color, int format)
		{
			// Four comma-separated parts give an alpha, for example "255,128,0,64". Any other
			// count uses the first three parts with full alpha, so fewer than three parts throws.
			var strs = color.Split(new char[] {','});
			if (strs.Length == 4) {
				return CreateColor(strs[0], strs[1], strs[2], strs[3], format);
			} else {
				return CreateColor(strs[0], strs[1], strs[2], format);
			}
		}

		public static Color CreateColor(string color)
		{
			return CreateColor(color, 16);
		}

		public static Color CreateColor(string color, int format)
		{
			var c = color;
			// One leading character is dropped at length 7 or 9, so "#FF8000" becomes "FF8000".
			// Two-character channels are then read from the start, and alpha is read only when
			// eight characters remain.
			if (color.Length == 7 || color.Length == 9) {
				c = color.Substring(1);
			}
			var red = c.Substring(0, 2);
			var green = c.Substring(2, 2);
			var blue = c.Substring(4, 2);
			if (c.Length == 8) {
				return CreateColor(red, green, blue, c.Substring(6, 2), format);
			} else {
				return CreateColor(red, green, blue, format);
			}
		}

		public static Color CreateColor(string red, string green, string blue)
		{
			return CreateColor(red, green, blue, "255", 10);
		}

		public static Color CreateColor(string red, string green, string blue, int format)
		{
			// Full alpha is written in the same base so that it parses back to 255: "ff" in base
			// 16, "255" in base 10.
			return CreateColor(red, green, blue, Convert.ToString(COLOR_MAX_INT, format), format);
		}

		public static Color CreateColor(string red, string green, string blue, string alpha)
		{
			return CreateColor(red, green, blue, alpha, 10);
		}

		public static Color CreateColor(string red, string green, string blue, string alpha, int format)
		{
			// Convert.ToInt32 with a base accepts only bases 2, 8, 10 and 16, and throws for other
			// bases or for invalid digits.
			return CreateColor(Convert.ToInt32(red, format), Convert.ToInt32(green, format), Convert.ToInt32(blue, format), Convert.ToInt32(alpha, format));
		}

		public static void Delay(Action callback)
		{
			Delay(0f, callback);
		}

		public static void Delay(float time, Action callback)
		{
			Singleton<Utility>.instance.StartCoroutine(Singleton<Utility>.instance._Delay(time, callback));
		}

		public static Coroutine Coroutine(IEnumerator routine)
		{
			return Singleton<Utility>.instance.StartCoroutine(routine);
		}

		private IEnumerator _Delay(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			if (callback != null) {
				callback();
			}
		}

		public static void DelayUpdate(Action after)
		{
			DelayUpdate(0f, after);
		}

		public static void DelayUpdate(float time, Action callback)
		{
			if (callback != null) {
				// With the added 0.0001 seconds, an item queued with delay 0 ends above the
				// current Time.time, so Update cannot run it within the same frame's time value.
				DelayItem item = new DelayItem(Time.time + time + 0.0001f, callback);
				Singleton<Utility>.instance.delayUpdateList.AddLast(item);
			}
		}

		private void Update()
		{
			if (Singleton<Utility>.instance.delayUpdateList.Count > 0) {
				float time = Time.time;
				// Iterates over a copy, so callbacks can queue new items through DelayUpdate
				// without breaking enumeration. Due items are removed only after every due
				// callback has run.
				foreach (var item in new List<DelayItem>(delayUpdateList)) {
					if (item.endTime <= time) {
						item.callback();
						removeList.AddLast(item);
					}
				}
				foreach (var item in removeList) {
					delayUpdateList.Remove(item);
				}
				removeList.Clear();
			}
		}

		private struct DelayItem
		{
			public float endTime;
			public Action callback;

			public DelayItem(float endTime, Action callback)
			{
				this.endTime = endTime;
				this.callback = callback;
			}
		}

		public static GameObject InstantiatePrefabFromResource(string path)
		{
			// Returns the loaded prefab asset itself, not an instance, or null when the path holds
			// no GameObject.
			return Resources.Load<GameObject>(path);
		}

		public static T InstantiatePrefabFromResource<T>(string path) where T : MonoBehaviour
		{
			GameObject obj = InstantiatePrefabFromResource(path);
			if (obj == null) {
				return null;
			}

			GameObject instance = UnityEngine.Object.Instantiate(obj) as GameObject;
			// Returns null when the instance has no component of type T. The instance still stays
			// in the scene.
			return instance.GetComponent<T>();
		}

		public static T InstantiatePrefabFromResource<T>(string path, GameObject parent) where T : MonoBehaviour
		{
			T obj = InstantiatePrefabFromResource<T>(path);

			if (obj == null) {
				return null;
			}

			if (parent != null) {
				var gameObject = obj.gameObject;
				// Local position, rotation and scale are saved before reparenting and applied
				// again after it, so the prefab's own local values hold under the new parent. Only
				// the root object takes the parent's layer.
				var cache = obj.transform;
				var pos = cache.localPosition;
				var rot = cache.localRotation;
				var scl = cache.localScale;

				gameObject.layer = parent.layer;
				cache.parent = parent.transform;
				cache.localPosition = pos;
				cache.localRotation = rot;
				cache.localScale = scl;
			}

			return obj;
		}
		
		public static void AddWhiteAtlas(UISprite sprite) {
			if (sprite == null) {
				return;
			}
			
			// Loaded once and parented under the singleton. Every later sprite reuses the same
			// atlas.
			if (Singleton<Utility>.instance.whiteAtlas == null) {
				Singleton<Utility>.instance.whiteAtlas = InstantiatePrefabFromResource<UIAtlas>("ScenarioEngine/WhiteAtlas");
				Singleton<Utility>.instance.whiteAtlas.transform.parent = Singleton<Utility>.instance.transform;
			}
			
			sprite.atlas = Singleton<Utility>.instance.whiteAtlas;
			sprite.spriteName = "White";
		}
		
		public static Texture LoadWhiteTexture() {
			return Resources.Load("ScenarioEngine/White", typeof(Texture)) as Texture;
		}

		public static Dictionary<string, T> JsonToDictionary<T>(object dictionary)
		{
			var d = new Dictionary<string, T>();
			if (dictionary == null) {
				return d;
			}
			var dic = dictionary as Dictionary<string, object>;
			if (dic == null) {
				return d;
			}

			foreach (var kv in dic) {
				// Each value is cast straight to T, so a value of another runtime type throws
				// InvalidCastException.
				d.Add(kv.Key, (T) kv.Value);
			}
			return d;
		}
		
		public static List<T> JsonToList<T>(object list) 
		{
			var l = new List<T>();
			if (list == null) {
				return l;
			}
			// Anything that is not a List<object>, such as a dictionary, yields an empty list.
			var dic = list as List<object>;
			if (dic == null) {
				return l;
			}
			
			foreach (var kv in dic) {
				l.Add((T) kv);
			}
			return l;
		}

		public static object DeserializeJson(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		public static string SerializeJson(object jsonObject)
		{
			return MiniJSON.Json.Serialize(jsonObject);
		}
	}
}
