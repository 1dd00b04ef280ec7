/*
 * Parses movie clip text assets and answers per-frame queries. SwfMovieClipFrames reads one
 * TextAsset. The optional first line lists a frame number for each later line, and each later line
 * is a comma-separated transform. SwfTextures builds a dictionary from clip name to parsed frames
 * on its first query, always expecting the index line. It collects a frame's objects, and
 * getTextureInfo turns them into display arrays. Those arrays hold positions relative to an
 * alignment anchor with y flipped upward, and bOver is set past the last frame.
 */
using UnityEngine;

namespace Obnedor {
[System.Serializable]
public class SwfObjectTransform
{
	public		int		DEPTH;			// レイヤー
	public		int		OBJECTID;		// バッファのオブジェクトID
	public		string	NAME;			// 再生用プロパティ
	public		int		NEXTFRAME;		// 再生用プロパティ
	public		int		X;				// x位置
	public		int		Y;				// y位置
	public		float	SX;				// xスケール
	public		float	SY;				// yスケール
	public		int		ROT;			// 回転角（未使用になった・拡張機能拡張
	public		int		ALPHA;			// アルファ表示(ピクセル毎には非対応)

	public SwfObjectTransform() {
		this.DEPTH = 0;
		this.OBJECTID = 0;
		this.NAME = string.Empty;
		this.NEXTFRAME = 0;
		this.X = 0;
		this.Y = 0;
		this.SX = 0.0f;
		this.SY = 0.0f;
		this.ROT = 0;
		this.ALPHA = 255;
	}
}

[System.Serializable]
public class SwfMovieClipFrames
{
	public int[]					FrameIndexs = null;		// フレーム番号情報・無い場合はnull
	/// <summary>
	/// Indexed by text line, so SOT[0] is always null and entry j of FrameIndexs pairs with
	/// SOT[j+1].
	/// </summary>
	public SwfObjectTransform[]		SOT = null;				// トランスフォーム情報・フレーム毎に深度順にソートされている・フレーム番号を配列数として格納

	public SwfMovieClipFrames(TextAsset _TexAss, bool bExistIndex)
	{
		string[] buf = _TexAss.text.Split('\n');
		string[] buf2;
		int iFrom;
		if(bExistIndex) {
			// set frame-index table
			buf2 = buf[0].Split(',');
			// The array is one longer than the list; its last slot stays 0.
			FrameIndexs = new int[buf2.Length + 1];
			for(int i=0; i < buf2.Length; i++) {
				FrameIndexs[i] = int.Parse(buf2[i]);
			}
			iFrom = 1;
		}
		else {
			FrameIndexs = null;	// 無いフレーム番号は参照しないスタイルへ切り換える
			iFrom = 0;
		}

		// set transform information
		SOT = new SwfObjectTransform[buf.Length + 1];
		SOT[0] = null;
		for(int i=iFrom; i < buf.Length; i++) {
			buf2 = buf[i].Split(',');
			// Rows with 8 or fewer fields stay null and are skipped by getObjects; an empty line
			// after the final newline is one such row.
			if(buf2.Length <= 8) {
				SOT[i] = null;
			} else {
				SOT[i] = new SwfObjectTransform();
				SOT[i].DEPTH    = int.Parse(buf2[0]);
				SOT[i].OBJECTID = int.Parse(buf2[1]);
				SOT[i].X    = int.Parse(buf2[2]);
				SOT[i].Y    = int.Parse(buf2[3]);
				// Invariant culture makes '.' the decimal separator whatever the device locale.
				SOT[i].SX   = float.Parse(buf2[4], System.Globalization.CultureInfo.InvariantCulture);
				SOT[i].SY   = float.Parse(buf2[5], System.Globalization.CultureInfo.InvariantCulture);
				SOT[i].ROT  = int.Parse(buf2[6]);
				SOT[i].ALPHA    = int.Parse(buf2[7]);
				string[] buf3;
				// The ninth field splits at '_'. For example, "walk_12" gives NAME walk and
				// NEXTFRAME 12; without '_', NEXTFRAME stays 0.
				buf3 = buf2[8].Split('_');
				SOT[i].NAME = buf3[0];
				if(buf3.Length >= 2)
				SOT[i].NEXTFRAME = int.Parse(buf3[1]);
			}
		}
	}
}

// ムービークリップ (TextAsset の名前 = MC名、1行目は各行のフレーム番号) と OBJECTID 順のテクスチャ
public class SwfTextures : MonoBehaviour
{
	public TextAsset[]	MovieClips;
	public Texture[]	Textures;
	/// <summary>
	/// Built once from MovieClips; later edits to MovieClips are not picked up.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, SwfMovieClipFrames> MCF;

	// フレームのオブジェクト (深度順)
	System.Collections.Generic.List<SwfObjectTransform> getObjects(string mc, int frame, out int lastFrame)
	{
		if(MCF == null) {
			MCF = new System.Collections.Generic.Dictionary<string, SwfMovieClipFrames>();
			// The key is the asset name, so an asset with a duplicate name replaces the earlier
			// one.
			foreach(TextAsset ta in MovieClips) MCF[ta.name] = new SwfMovieClipFrames(ta, true);
		}
		System.Collections.Generic.List<SwfObjectTransform> res = new System.Collections.Generic.List<SwfObjectTransform>();
		lastFrame = 0;
		// An unknown clip yields no objects and a last frame of 0.
		if(!MCF.ContainsKey(mc)) return res;
		SwfMovieClipFrames f = MCF[mc];
		// lastFrame is the highest frame number over all non-null rows. Example: an index line of
		// 1,1,2 gives frame 1 two objects and a lastFrame of 2.
		for(int i=0; i < f.FrameIndexs.Length && i+1 < f.SOT.Length; i++) {
			if(f.SOT[i+1] == null) continue;
			lastFrame = Mathf.Max(lastFrame, f.FrameIndexs[i]);
			if(f.FrameIndexs[i] == frame) res.Add(f.SOT[i+1]);
		}
		return res;
	}

	public bool isFrameExists(string mc, int frame)
	{
		int last;
		// A frame exists when at least one row is listed for it.
		return getObjects(mc, frame, out last).Count > 0;
	}

	// align: テンキー配置 (1 左下 … 5 中央 … 9 右上)、0 は PivotObject (NAME が pivotObjectName のオブジェクト)
	public SwfDisplayTextures getTextureInfo(string mc, int frame, int align, string pivotObjectName)
	{
		int last;
		System.Collections.Generic.List<SwfObjectTransform> objs = getObjects(mc, frame, out last);
		SwfDisplayTextures dt = new SwfDisplayTextures();
		// A frame inside the range with no rows gives Num 0 without bOver; for an unknown clip,
		// every frame above 0 is over.
		dt.bOver = frame > last;
		dt.Num = objs.Count;
		dt.TexBuf = new Texture[dt.Num];
		dt.X = new float[dt.Num];
		dt.Y = new float[dt.Num];
		dt.Width = new float[dt.Num];
		dt.Height = new float[dt.Num];
		float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
		float ax = 0, ay = 0;		// 基準点 (SWF座標、y 下向き)
		for(int i=0; i < dt.Num; i++) {
			SwfObjectTransform o = objs[i];
			// An out-of-range OBJECTID gives a null texture. The object still counts, but it only
			// widens the bounds by its position.
			Texture t = (o.OBJECTID >= 0 && o.OBJECTID < Textures.Length) ? Textures[o.OBJECTID] : null;
			dt.TexBuf[i] = t;
			dt.Width[i] = o.SX;
			dt.Height[i] = o.SY;
			// Bounds are in SWF coordinates with y pointing down; right and bottom include texture
			// size × scale.
			left = Mathf.Min(left, o.X);
			top = Mathf.Min(top, o.Y);
			right = Mathf.Max(right, o.X + (t == null ? 0 : t.width * o.SX));
			bottom = Mathf.Max(bottom, o.Y + (t == null ? 0 : t.height * o.SY));
			// In pivot mode, the anchor is the last object whose NAME matches; with no match, it
			// stays at 0,0.
			if(align == 0 && o.NAME == pivotObjectName) {
				ax = o.X;
				ay = o.Y;
			}
		}
		if(align != 0 && dt.Num > 0) {
			// Column (align-1)%3 and row (align-1)/3 pick 0, half or all of the width and height,
			// with rows counted from the bottom. For a box with left 0, right 100, top 0 and
			// bottom 50, align 5 gives 50,25 and align 7 gives 0,0.
			ax = left + (right - left) * ((align - 1) % 3) / 2f;
			ay = bottom - (bottom - top) * ((align - 1) / 3) / 2f;
		}
		for(int i=0; i < dt.Num; i++) {
			// X is measured right of the anchor, and Y is flipped to point up from it.
			dt.X[i] = objs[i].X - ax;
			dt.Y[i] = ay - objs[i].Y;
		}
		return dt;
	}
}
}
