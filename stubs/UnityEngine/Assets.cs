// Stand-in for Unity's engine part: assets (TextAsset, Texture, AudioClip, Font, Material, Shader) and plain components (audio, camera, colliders).
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear }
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
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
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
		/// <summary>
		/// Apply does nothing in this stub. In Unity it uploads the pixels set with SetPixels32 to
		/// the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Find always gives a new Shader with the asked name, even for a name no shader has, where
		/// Unity gives null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute, playOnAwake = true;
		internal bool playing;
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = true; time = 0; }
		/// <summary>
		/// The delay is ignored and playback starts at once, where Unity starts the clip only after
		/// the given delay.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; time = 0; }
		public void Pause() { playing = false; }
		public AudioClip lastOneShot { get; private set; }	// stand-in: the last clip played once (for tests)
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.tag == "MainCamera") return c; return null; } }
		public Color backgroundColor;
		public float orthographicSize = 1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		// Orthographic mapping: the camera's view spans 2*orthographicSize world units vertically.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float u = pixelHeight / (2 * orthographicSize);
			return new Vector3(l.x * u + pixelWidth / 2, l.y * u + pixelHeight / 2, l.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}
}
