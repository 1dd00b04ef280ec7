// Stands in for NGUI's NGUITools: only the helpers the game calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSound;

	/// <summary>
	/// Only an in-memory property here; NGUI's NGUITools.clipboard reads and writes the system copy
	/// buffer.
	/// </summary>
	public static string clipboard { get; set; }

	/// <summary>
	/// A plain field starting at 1; NGUI's soundVolume is a property loaded from and saved to
	/// PlayerPrefs.
	/// </summary>
	public static float soundVolume = 1f;

	// Plays a clip once on a hidden sound object (kept across scenes, like the listener it stands for).
	public static AudioSource PlaySound (AudioClip clip) { return PlaySound(clip, 1f, 1f); }

	public static AudioSource PlaySound (AudioClip clip, float volume, float pitch)
	{
		if (clip == null || soundVolume * volume <= 0.01f) return null;
		if (mSound == null)
		{
			GameObject go = new GameObject("NGUITools sound");
			Object.DontDestroyOnLoad(go);
			mSound = go.AddComponent<AudioSource>();
		}
		mSound.pitch = pitch;
		mSound.PlayOneShot(clip, soundVolume * volume);
		return mSound;
	}

	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T> (GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	// One more than the highest widget depth under the object.
	public static int CalculateNextDepth (GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		widget.gameObject.name = typeof(T).Name.StartsWith("UI") ? typeof(T).Name.Substring(2) : typeof(T).Name;
		return widget;
	}

	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.name = "Sprite";
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	// A BoxCollider the size of the widget on the object (or of the widgets under it).
	public static BoxCollider AddWidgetCollider (GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(box);
		return box;
	}

	public static void UpdateWidgetCollider (BoxCollider box)
	{
		if (box == null) return;
		UIWidget w = box.GetComponent<UIWidget>();
		float wd = 0f, ht = 0f;
		if (w != null) { wd = w.width; ht = w.height; }
		else foreach (UIWidget c in box.GetComponentsInChildren<UIWidget>()) { wd = Mathf.Max(wd, c.width); ht = Mathf.Max(ht, c.height); }
		// Only the size is set, from the largest child width and height rather than combined
		// bounds, and the centre is left unchanged; NGUI sets both centre and size from the
		// widgets' bounds.
		box.size = new Vector3(wd, ht, 0f);
	}

	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Detaches a game object first, so that its parent's children count drops at once.
	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive (Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static bool GetActive (GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive (GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static string GetHierarchy (GameObject go)
	{
		if (go == null) return "";
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
