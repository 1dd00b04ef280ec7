using UnityEngine;

namespace Obnedor {
// 1フレーム分の表示情報 (SwfTextures.getTextureInfo が返す)
public class SwfDisplayTextures
{
	public bool			bOver;			// 最終フレームを越えた
	public int			Num;			// オブジェクト数 (深度順)
	public Texture[]	TexBuf;			// テクスチャ (無い時は null)
	public float[]		X;				// 位置 (配置の基準点から、y 上向き)
	public float[]		Y;
	public float[]		Width;			// スケール
	public float[]		Height;
}
}
