/*
 * Sets a UITexture's size to its texture's pixel size times Setting.imageScaleX and imageScaleY,
 * truncated to int; with no texture it is left unchanged.
 */
using UnityEngine;

namespace ScenarioEngine {
public static class ActorUtility
{
	/** 画像サイズを画面のスケールに合わせる */
	public static void ScaleTexture(UITexture texture)
	{
		if (texture == null || texture.mainTexture == null) {
			return;
		}
		texture.width = (int)(texture.mainTexture.width * Setting.imageScaleX);
		texture.height = (int)(texture.mainTexture.height * Setting.imageScaleY);
	}
}
} // end of namesapce
