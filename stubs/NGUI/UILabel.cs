// Stands in for NGUI's UILabel: text and font settings; a resizing label sizes itself roughly from its text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Font mTrueTypeFont;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; ProcessText(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; ProcessText(); }
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { mFontStyle = value; MarkAsChanged(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; ProcessText(); }
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; MarkAsChanged(); }
	}

	protected virtual void Awake () { ProcessText(); }

	// Rough metrics: a character is fontSize wide, a line fontSize high.
	public void ProcessText ()
	{
		// ShrinkContent only marks the widget changed; NGUI would shrink the printed font to fit.
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) { MarkAsChanged(); return; }
		string[] lines = mText.Split('\n');
		int longest = 0;
		foreach (string l in lines) if (l.Length > longest) longest = l.Length;
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.Max(1, longest) * mFontSize;
		height = lines.Length * mFontSize;
	}

	public override void MakePixelPerfect () { ProcessText(); }
}
