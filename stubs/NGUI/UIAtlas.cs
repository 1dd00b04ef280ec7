// Stands in for NGUI's UIAtlas, UISpriteData and UIFont: a named list of sprites, no texture packing.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width = 0;
	public int height = 0;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial { get { return material; } set { material = value; } }

	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites) if (sd != null && sd.name == name) return sd;
		return null;
	}

	// Names of the sprites, sorted, as NGUI lists them.
	public List<string> GetListOfSprites ()
	{
		List<string> list = new List<string>();
		foreach (UISpriteData sd in mSprites) if (sd != null) list.Add(sd.name);
		list.Sort(System.StringComparer.Ordinal);
		return list;
	}
}

public class UIFont : MonoBehaviour
{
}
