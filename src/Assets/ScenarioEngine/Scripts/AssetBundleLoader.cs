/*
 * Loads a texture or a text asset from a bundle file in Unity's temporary cache folder, one
 * request at a time, and hands the result to a callback. Queue appends a request and calls
 * StartQueue. StartQueue launches the coroutine only when nothing is loading. The coroutine takes
 * the head request, loads it, calls back, clears isLoading and starts the next request if any
 * remain.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace ScenarioEngine
{
	public class AssetBundleLoader : Singleton<AssetBundleLoader>
	{
		/// <summary>
		/// Each Queue overload sets only one of callback and textCallback, and that choice decides
		/// whether a Texture or a TextAsset is loaded.
		/// </summary>
		private class Info
		{
			public string filename { get; set; }
			public Action<Texture> callback { get; set; }
			public Action<string> textCallback { get; set; }
		}

		private bool isLoading = false;
		private List<Info> queue = new List<Info>();

		/// <summary>
		/// アセットバンドルを「たくさん」かつ「凄い勢いで」呼んでいるとErrorが発生するので、
		/// 順番に処理するQueueメソッドを用意した
		/// </summary>
		/// <param name="name">ファイル名</param>
		/// <param name="callback">テクスチャの読み込み後に呼ばれる処理.</param>
		public static void Queue(string name, Action<Texture> callback)
		{
			Info info = new Info();
			info.filename = name;
			info.callback = callback;
			Singleton<AssetBundleLoader>.instance.queue.Add(info);
			Singleton<AssetBundleLoader>.instance.StartQueue();
		}
		
		public static void Queue(string name, Action<string> callback)
		{
			Info info = new Info();
			info.filename = name;
			info.textCallback = callback;
			Singleton<AssetBundleLoader>.instance.queue.Add(info);
			Singleton<AssetBundleLoader>.instance.StartQueue();
		}
				
		private void StartQueue()
		{
			if (queue.Count == 0) {
				return;
			}
			if (isLoading) {
				return;
			}
			// Set before the coroutine starts, so further Queue calls only append until this load
			// finishes.
			isLoading = true;
			StartCoroutine(_StartQueue());
		}

		private IEnumerator _StartQueue()
		{
			// Removed before the first yield, so requests added during loading stay behind it in
			// order.
			Info item = queue[0];
			queue.RemoveAt(0);
			
			string name = item.filename;
			Action<Texture> callback = item.callback;
			Action<string> textCallback = item.textCallback;

			Texture tex = null;
			string text = string.Empty;
			
			Debugger.Log("load assetbundle is file://"+Application.temporaryCachePath+"/"+name+".unity3d");

			WWW ww = new WWW("file://"+Application.temporaryCachePath+"/"+name+".unity3d");

			yield return ww;
			
			// On a load error no asset is read, but the callback still runs below with a null
			// texture or an empty string.
			if (string.IsNullOrEmpty(ww.error)) {
				AssetBundle assetBundle = ww.assetBundle;
				
				if (callback != null) {
					string TexObjectName = Path.GetFileNameWithoutExtension(name);
					// The asset is looked up by the file name without its extension. For example,
					// "chara/face01" is looked up as "face01".
					tex = assetBundle.Load(TexObjectName, typeof(Texture)) as Texture;
				} else if (textCallback != null) {
					string TexObjectName = Path.GetFileNameWithoutExtension(name);
					TextAsset TA = assetBundle.Load(TexObjectName, typeof(TextAsset)) as TextAsset;
					if (TA != null) {
						text = TA.text;
					}
				}
				// Unload(false) releases the bundle but keeps the assets already loaded from it,
				// so the texture passed to the callback stays usable.
				assetBundle.Unload(false);
				assetBundle = null;
			}
			
			ww.Dispose();
			ww = null;
			
			if (callback != null) {
				callback(tex);
			} else if (textCallback != null) {
				textCallback(text);
			}
			
			// Cleared before StartQueue, which would otherwise return at once. Requests queued
			// from inside the callback are picked up here too.
			isLoading = false;
			
			if (queue.Count > 0) {
				StartQueue();
			}
		}
	}
}
