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
	public SwfObjectTransform[]		SOT = null;				// トランスフォーム情報・フレーム毎に深度順にソートされている・フレーム番号を配列数として格納

	public SwfMovieClipFrames(TextAsset _TexAss, bool bExistIndex)
	{
		string[] buf = _TexAss.text.Split('\n');
		string[] buf2;
		int iFrom;
		if(bExistIndex) {
			// set frame-index table
			buf2 = buf[0].Split(',');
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
			if(buf2.Length <= 8) {
				SOT[i] = null;
			} else {
				SOT[i] = new SwfObjectTransform();
				SOT[i].DEPTH    = int.Parse(buf2[0]);
				SOT[i].OBJECTID = int.Parse(buf2[1]);
				SOT[i].X    = int.Parse(buf2[2]);
				SOT[i].Y    = int.Parse(buf2[3]);
				SOT[i].SX   = float.Parse(buf2[4]);
				SOT[i].SY   = float.Parse(buf2[5]);
				SOT[i].ROT  = int.Parse(buf2[6]);
				SOT[i].ALPHA    = int.Parse(buf2[7]);
				string[] buf3;
				buf3 = buf2[8].Split('_');
				SOT[i].NAME = buf3[0];
				if(buf3.Length >= 2)
				SOT[i].NEXTFRAME = int.Parse(buf3[1]);
			}
		}
	}
}
}
