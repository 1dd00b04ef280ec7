// Stand-in for Unity's engine part: the asset loader (Resources, scene/prefab/.asset JSON files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) { return AssetFiles.LoadResource(path, type ?? typeof(Object)); }
		/// <summary>
		/// Frees nothing in this stub: loaded objects stay in the cache, whereas Unity unloads
		/// assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class AssetFiles
	{
		/// <summary>
		/// Extensibility hook for field values in scene/prefab files. Each converter gets the field's type,
		/// the JSON value and a resolver from a path in the same file ("Root/Panel/Button" or "Panel/Button")
		/// to its GameObject; it returns the value to store, or null when it does not handle the type.
		/// Converters run before the built-in conversions (NGUI registers its EventDelegate list form here).
		/// </summary>
		public static readonly List<Func<Type, JsonElement, Func<string, GameObject>, object>> Converters = new List<Func<Type, JsonElement, Func<string, GameObject>, object>>();

		// ---- Resources ----
		static Dictionary<string, List<string>> index;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { index = null; cache.Clear(); }

		static string Key(string file)
		{
			string k = Path.GetRelativePath(Path.Combine(Player.AssetsRoot, "Resources"), file).Replace('\\', '/');
			foreach (string ext in new[] { ".prefab.json", ".asset.json" })
				if (k.EndsWith(ext, StringComparison.OrdinalIgnoreCase)) return k.Substring(0, k.Length - ext.Length).ToLowerInvariant();
			int dot = k.LastIndexOf('.');
			return (dot > k.LastIndexOf('/') ? k.Substring(0, dot) : k).ToLowerInvariant();
		}

		static Dictionary<string, List<string>> Index()
		{
			if (index != null) return index;
			index = new Dictionary<string, List<string>>();
			// Only the Resources folder at the asset root is indexed; Unity searches every folder
			// named Resources in the project.
			string dir = Path.Combine(Player.AssetsRoot, "Resources");
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					List<string> l;
					if (!index.TryGetValue(Key(f), out l)) index[Key(f)] = l = new List<string>();
					l.Add(f);
				}
			return index;
		}

		static string Kind(string file)
		{
			string f = file.ToLowerInvariant();
			if (f.EndsWith(".prefab.json")) return "prefab";
			if (f.EndsWith(".asset.json")) return "asset";
			switch (Path.GetExtension(f))
			{
				case ".txt": case ".csv": case ".json": case ".bytes": case ".xml": case ".html": case ".htm": case ".yaml": return "text";
				// Other image types that Unity imports, such as .tga or .psd, give null here.
				case ".png": case ".jpg": case ".jpeg": return "texture";
				case ".wav": case ".ogg": case ".mp3": return "audio";
				case ".ttf": case ".otf": return "font";
			}
			return null;
		}

		internal static Object LoadResource(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			List<string> files;
			if (!Index().TryGetValue(path.Replace('\\', '/').Trim('/').ToLowerInvariant(), out files)) return null;
			foreach (string f in files)
			{
				Object o = LoadFile(f);
				if (o == null) continue;
				if (type.IsInstanceOfType(o)) return o;
				if (o is GameObject g && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null) return g.GetComponent(type);
			}
			return null;
		}

		static Object LoadFile(string file)
		{
			Object o;
			if (cache.TryGetValue(file, out o) && o) return o;
			string name = Path.GetFileName(file);
			// The name ends at the first dot, so "a.b.png" is named "a", where Unity names the
			// texture "a.b".
			name = name.Substring(0, name.IndexOf('.') < 0 ? name.Length : name.IndexOf('.'));
			switch (Kind(file))
			{
				case "text": o = new TextAsset(name, File.ReadAllBytes(file)); break;
				case "texture": { var t = new Texture2D(0, 0); t.LoadImage(File.ReadAllBytes(file)); o = t; break; }
				// The clip is empty because the file is never read, unlike Unity, which decodes
				// the audio.
				case "audio": o = new AudioClip(); break;
				// The font file is not read either; only its name is kept.
				case "font": o = new Font(name); break;
				case "prefab": o = LoadTree(file, true).FirstOrDefault(); break;
				case "asset": o = LoadScriptable(file); break;
				default: return null;
			}
			if (o == null) return null;
			o.name = name;
			cache[file] = o;
			return o;
		}

		static Object LoadScriptable(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options))
			{
				JsonElement root = doc.RootElement;
				Type t = World.FindType(root.GetProperty("type").GetString());
				if (t == null) { Debug.LogError("Unknown type in " + file); return null; }
				var so = (ScriptableObject)Activator.CreateInstance(t, true);
				JsonElement fields;
				if (root.TryGetProperty("fields", out fields)) SetFields(so, fields, p => null);
				World.FillDefaults(so, null, 0);
				World.Call(so, "Awake");
				World.Call(so, "OnEnable");
				return so;
			}
		}

		// ---- scenes ----
		internal static string[] BuildScenes()
		{
			string f = Path.Combine(Player.AssetsRoot, "Scenes", "build.txt");
			return File.Exists(f) ? File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")).ToArray() : new string[0];
		}

		internal static void LoadScene(string name)
		{
			string file = Path.Combine(Player.AssetsRoot, "Scenes", name + ".scene.json");
			if (!File.Exists(file))
			{
				string dir = Path.Combine(Player.AssetsRoot, "Scenes");
				file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.scene.json").FirstOrDefault(f => string.Equals(Path.GetFileName(f), name + ".scene.json", StringComparison.OrdinalIgnoreCase)) : null;
			}
			if (file == null) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the build list"); return; }
			List<GameObject> roots = LoadTree(file, false);
			Application.loadedLevelName = name;
			foreach (GameObject r in roots) if (!r.destroyed && r.activeInHierarchy) World.Activate(r);
		}

		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		// Builds the objects of a scene or prefab file, fields set, without running any of their code.
		static List<GameObject> LoadTree(string file, bool asset)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options))
			{
				JsonElement root = doc.RootElement;
				var nodes = root.ValueKind == JsonValueKind.Array ? root.EnumerateArray().ToList() : new List<JsonElement> { root };
				var roots = new List<GameObject>();
				var todo = new List<KeyValuePair<Component, JsonElement>>();
				foreach (JsonElement n in nodes) roots.Add(Build(n, null, asset, todo));
				Func<string, GameObject> resolve = path => Resolve(roots, path);
				foreach (var p in todo)
				{
					JsonElement fields;
					if (p.Value.TryGetProperty("fields", out fields)) SetFields(p.Key, fields, resolve);
				}
				foreach (var p in todo) World.FillDefaults(p.Key, p.Key.gameObject, 0);
				World.keepNull.Clear();
				return roots;
			}
		}

		static GameObject Build(JsonElement n, Transform parent, bool asset, List<KeyValuePair<Component, JsonElement>> todo)
		{
			var go = new GameObject(Str(n, "name") ?? "GameObject", true) { asset = asset };
			JsonElement v;
			if (n.TryGetProperty("active", out v) && v.ValueKind == JsonValueKind.False) go.selfActive = false;
			if (n.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String && v.GetString() != "") go.tag = v.GetString();
			if (n.TryGetProperty("layer", out v) && v.ValueKind == JsonValueKind.Number) go.layer = v.GetInt32();
			if (n.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(typeof(Vector3), v, null);
			if (n.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(typeof(Vector3), v, null);
			if (n.TryGetProperty("rotation", out v)) go.transform.localEulerAngles = (Vector3)Convert(typeof(Vector3), v, null);
			if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
			if (n.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					string tn = Str(c, "type");
					Type t = tn == null ? null : World.FindType(tn);
					if (t == null) { Debug.LogError("Unknown component type '" + tn + "' on " + go.name); continue; }
					Component comp = go.GetComponent(t);
					// a second component of one type (two UIButtonMessages) is a new one, as in Unity
					if (comp == null || !(t == typeof(Transform) || comp.GetType() == t) || todo.Exists(p => p.Key == comp)) comp = World.Add(go, t, false);
					JsonElement en;
					if (comp is Behaviour b && c.TryGetProperty("enabled", out en) && en.ValueKind == JsonValueKind.False) b.enabled = false;
					if (comp is Collider col && c.TryGetProperty("enabled", out en) && en.ValueKind == JsonValueKind.False) col.enabled = false;
					todo.Add(new KeyValuePair<Component, JsonElement>(comp, c));
				}
			if (n.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform, asset, todo);
			return go;
		}

		static string Str(JsonElement e, string prop)
		{
			JsonElement v;
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}

		static GameObject Resolve(List<GameObject> roots, string path)
		{
			path = path.Trim('/');
			foreach (GameObject r in roots)
			{
				if (path == r.name) return r;
				if (path.StartsWith(r.name + "/")) { Transform t = r.transform.Find(path.Substring(r.name.Length + 1)); if (t != null) return t.gameObject; }
			}
			foreach (GameObject r in roots) { Transform t = r.transform.Find(path); if (t != null) return t.gameObject; }
			return null;
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void SetFields(object target, JsonElement fields, Func<string, GameObject> resolve)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo f = null; PropertyInfo pi = null;
				for (Type t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Any | BindingFlags.DeclaredOnly);
				if (f == null) pi = target.GetType().GetProperty(p.Name, Any);
				if (f == null && (pi == null || !pi.CanWrite)) { Debug.LogWarning("No field '" + p.Name + "' on " + target.GetType().FullName); continue; }
				Type ft = f != null ? f.FieldType : pi.PropertyType;
				try
				{
					object val = Convert(ft, p.Value, resolve);
					if (f != null) f.SetValue(target, val); else pi.SetValue(target, val);
					if (f != null && val == null && p.Value.ValueKind == JsonValueKind.Null) World.keepNull.Add((target, f));
				}
				catch (Exception e) { Debug.LogError("Field '" + p.Name + "' on " + target.GetType().FullName + ": " + e.Message); }
			}
		}

		static readonly Dictionary<Type, string[]> structFields = new Dictionary<Type, string[]>
		{
			{ typeof(Vector2), new[] { "x", "y" } }, { typeof(Vector3), new[] { "x", "y", "z" } }, { typeof(Vector4), new[] { "x", "y", "z", "w" } },
			{ typeof(Quaternion), new[] { "x", "y", "z", "w" } }, { typeof(Color), new[] { "r", "g", "b", "a" } }, { typeof(Color32), new[] { "r", "g", "b", "a" } },
			{ typeof(Rect), new[] { "x", "y", "width", "height" } },
		};

		internal static object Convert(Type t, JsonElement v, Func<string, GameObject> resolve)
		{
			if (resolve != null)
				foreach (var c in Converters) { object r = c(t, v, resolve); if (r != null) return r; }
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			long n;
			if (t.IsPrimitive && t != typeof(float) && t != typeof(double) && v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out n)) return System.Convert.ChangeType(n, t);
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble(), t);
			if (typeof(Object).IsAssignableFrom(t)) return ConvertObject(t, v, resolve);
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = (v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToList() : new List<JsonElement> { v }).Select(e => Convert(et, e, resolve)).ToList();
				if (t.IsArray) { Array a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var l = (IList)Activator.CreateInstance(t);
				foreach (object o in items) l.Add(o);
				return l;
			}
			object obj = World.NewSerialized(t);
			string[] names;
			if (v.ValueKind == JsonValueKind.Array && structFields.TryGetValue(t, out names))
			{
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) { if (i < names.Length) { FieldInfo f = t.GetField(names[i++]); f.SetValue(obj, Convert(f.FieldType, e, resolve)); } }
				if (t == typeof(Color) && i == 3) { var c = (Color)obj; c.a = 1; obj = c; }
				return obj;
			}
			if (v.ValueKind == JsonValueKind.Object) { SetFields(obj, v, resolve ?? (p => null)); return obj; }
			throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
		}

		static Object ConvertObject(Type t, JsonElement v, Func<string, GameObject> resolve)
		{
			string s;
			if (v.ValueKind == JsonValueKind.Object && (s = Str(v, "prefab")) != null)
			{
				var g = Resources.Load(s, typeof(GameObject)) as GameObject;
				if (g == null) Debug.LogError("Prefab not found: " + s);
				return g == null || t.IsInstanceOfType(g) ? g : (Object)g.GetComponent(t);
			}
			if (v.ValueKind == JsonValueKind.Object && (s = Str(v, "asset")) != null)
			{
				Object o = Resources.Load(s, t);
				if (o == null) Debug.LogError("Asset not found: " + s + " (" + t.Name + ")");
				return o;
			}
			if (v.ValueKind != JsonValueKind.String) throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) && t != typeof(Object)) return Resources.Load(v.GetString(), t);
			GameObject go = resolve == null ? null : resolve(v.GetString());
			if (go == null) { Debug.LogError("Object path not found: " + v.GetString()); return null; }
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			Component comp = go.GetComponent(t);
			if (comp == null) Debug.LogError("No " + t.Name + " on " + v.GetString());
			return comp;
		}
	}
}
