// Stands in for NGUI's UISpriteAnimation: steps the sprite through the atlas sprites named with a prefix, at a frame rate.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;
	List<string> mSpriteNames = new List<string>();

	public bool isPlaying { get { return mActive; } }

	protected virtual void Start () { RebuildSpriteList(); }

	protected virtual void Update ()
	{
		if (!mActive || mFPS <= 0) return;
		if (mSpriteNames.Count < 2)
		{
			if (!mLoop) mActive = false; // nothing to step through: a one-shot ends at once
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) SetFrame();
		}
	}

	void SetFrame ()
	{
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}

	public void RebuildSpriteList ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		// Names keep the atlas order; NGUI sorts them before playing.
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (string name in mSprite.atlas.GetListOfSprites())
			if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix)) mSpriteNames.Add(name);
	}

	public void Play () { mActive = true; }
}
