// Stand-in for Unity's engine part: WWW (real requests through HttpClient, file:// read from disk) and AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		class Result { public byte[] data = new byte[0]; public string error; }

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> pending = new List<WWW>();
		readonly Task<Result> task;
		Result result;
		bool done;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, (IDictionary)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }
		WWW(string url, byte[] postData, IDictionary headers)
		{
			this.url = url;
			task = url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? Task.FromResult(ReadFile(url)) : Send(url, postData, headers);
			pending.Add(this);
		}

		static Result ReadFile(string url)
		{
			string path = url;
			try { path = new Uri(url).LocalPath; } catch (UriFormatException) { path = url.Substring(5).TrimStart('/'); }
			try { return new Result { data = File.ReadAllBytes(path) }; }
			catch (Exception) { return new Result { error = "Couldn't open file " + path }; }
		}

		static async Task<Result> Send(string url, byte[] postData, IDictionary headers)
		{
			var r = new Result();
			try
			{
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
						if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) { req.Content.Headers.Remove(k); req.Content.Headers.TryAddWithoutValidation(k, v); }
						else req.Headers.TryAddWithoutValidation(k, v);
					}
				using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
				{
					r.data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { r.error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			return r;
		}

		// Called by the frame loop: a finished request becomes done at the start of the next frame.
		// The loop waits (up to 10 s in all per request) so a local server answers within one frame.
		internal static void PollAll()
		{
			foreach (WWW w in pending.ToArray())
			{
				if (!w.done)
				{
					var budget = TimeSpan.FromSeconds(10) - (DateTime.UtcNow - w.started);
					if (budget > TimeSpan.Zero) { try { w.task.Wait(budget); } catch (AggregateException) { } }
					if (!w.task.IsCompleted) continue;
					w.result = w.task.Result;
					w.done = true;
				}
				pending.Remove(w);
			}
		}
		readonly DateTime started = DateTime.UtcNow;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return done ? result.error : null; } }
		public byte[] bytes { get { return done ? result.data : new byte[0]; } }
		public string text { get { return done ? TextAsset.Decode(result.data) : ""; } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = done && result.error == null ? new AssetBundle(url, result.data) : null); } }

		public void Dispose()
		{
			if (done) return;
			result = new Result { error = "aborted" };
			done = true;
			pending.Remove(this);
		}

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	// The bundle's one asset is the downloaded file itself, given back as the type asked for.
	public class AssetBundle : Object
	{
		readonly byte[] data;
		internal AssetBundle(string url, byte[] data)
		{
			this.data = data;
			name = Path.GetFileNameWithoutExtension(url ?? "");
		}
		public Object Load(string assetName, Type type)
		{
			// assetName is not looked up, so any name gives an asset, where Unity gives null for a
			// name the bundle lacks.
			if (destroyed) return null;
			if (typeof(Texture).IsAssignableFrom(type)) { var t = new Texture2D(0, 0) { name = assetName }; t.LoadImage(data); return t; }
			if (type == typeof(AudioClip)) return new AudioClip { name = assetName };
			if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(assetName, data);
			return null;
		}
		/// <summary>
		/// The flag is ignored, and objects already loaded stay alive, where Unity with true
		/// destroys them as well.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
