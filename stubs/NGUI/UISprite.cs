// Stands in for NGUI's UIBasicSprite, UISprite and UITexture: which art a widget shows and how it is filled.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Filled }
	public enum FillDirection { Horizontal, Radial360 }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;

	public Type type { get { return mType; } set { mType = value; MarkAsChanged(); } }
	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; MarkAsChanged(); } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }
	public bool invert { get { return mInvert; } set { mInvert = value; MarkAsChanged(); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; MarkAsChanged(); }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; MarkAsChanged(); }
	}

	public UISpriteData GetAtlasSprite () { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } set { } }

	/// <summary>
	/// Takes the sprite's bare size; NGUI also adds its padding, scales by pixel size and rounds up
	/// to even numbers.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd == null || sd.width <= 0 || sd.height <= 0) return;
		width = sd.width;
		height = sd.height;
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; MarkAsChanged(); }
	}

	public override Material material
	{
		get { return mMat; }
		set { mMat = value; MarkAsChanged(); }
	}

	public Shader shader
	{
		get { return mShader != null ? mShader : (mMat != null ? mMat.shader : null); }
		set { mShader = value; MarkAsChanged(); }
	}

	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}
