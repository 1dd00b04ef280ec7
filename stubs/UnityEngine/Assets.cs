// Stand-in for Unity's engine part: assets (TextAsset, Texture, AudioClip, Font, Material, Shader) and plain components (audio, camera, colliders).
using System;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text { get { return Decode(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
		internal static string Decode(byte[] b)
		{
			if (b == null) return "";
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; private set; } = TextureFormat.ARGB32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		// Takes the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			width = w; height = h; pixels = null;
			return true;
		}
		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
				for (int i = 2; i + 9 < d.Length;)
				{
					if (d[i] != 0xFF) { i++; continue; }
					int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			return false;
		}
		public Color32[] GetPixels32() { return (Color32[])(pixels ?? new Color32[width * height]).Clone(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public Color GetPixel(int x, int y) { return pixels == null || x < 0 || y < 0 || x >= width || y >= height ? new Color(0, 0, 0, 0) : (Color)pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { if (pixels == null) pixels = new Color32[width * height]; if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = null; return true; }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public bool dynamic { get { return true; } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue { get; set; } = 3000;
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
		public Material(string contents) { }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 3000;
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetColor(string prop, Color c) { props[prop] = c; if (prop == "_Color") color = c; }
		public Color GetColor(string prop) { object v; return props.TryGetValue(prop, out v) ? (Color)v : Color.white; }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public float GetFloat(string prop) { object v; return props.TryGetValue(prop, out v) ? (float)v : 0; }
		public void SetTexture(string prop, Texture t) { props[prop] = t; if (prop == "_MainTex") mainTexture = t; }
		public Texture GetTexture(string prop) { object v; return props.TryGetValue(prop, out v) ? (Texture)v : null; }
		public bool HasProperty(string prop) { return true; }
		public void CopyPropertiesFromMaterial(Material m) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause;
		public int priority = 128;
		internal bool playing;
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = true; time = 0; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = false; time = 0; }
		public void Pause() { playing = false; }
		public AudioClip lastOneShot { get; private set; }	// stand-in: the last clip played once (for tests)
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.tag == "MainCamera") return c; return null; } }
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Array.ConvertAll(Object.FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }
		public Color backgroundColor;
		public bool orthographic = true;
		public float orthographicSize = 1, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, aspect = 720f / 1280f;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, pixelWidth, pixelHeight); } }
		// Orthographic mapping: the camera's view spans 2*orthographicSize world units vertically.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float u = pixelHeight / (2 * orthographicSize);
			return new Vector3(l.x * u + pixelWidth / 2, l.y * u + pixelHeight / 2, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = (2 * orthographicSize) / pixelHeight;
			return transform.TransformPoint(new Vector3((p.x - pixelWidth / 2) * u, (p.y - pixelHeight / 2) * u, p.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z)); }
		public void Render() { }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
