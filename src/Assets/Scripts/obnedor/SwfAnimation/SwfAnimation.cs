/*
 * Plays SWF-derived animations by swapping a single UITexture. Update runs updateAnimation in
 * fixed 1/30-second steps from elapsed time. Each step advances DisplayingFrame by PlaySpeed, asks
 * SwfTextures for that frame, and shows the first object that has a texture. At the end of a clip,
 * playback jumps to NextFrameAtEnd, starts the next queued request from SAPI, or stops. onFinish
 * fires on the last two cases, and onFrame fires when the whole frame number changes.
 * setSwfAnimationTree wires the display and source objects under a root.
 */
using UnityEngine;

namespace Obnedor {
/// <summary>
/// Holds one queued play request, consumed from the front of SAPI when a clip ends.
/// </summary>
public class SwfAnimationPlayInfomation
{
	public string	MCname;					// こっから再生
	public int		StartFtame;
	public float	PlaySpeed;				//1=１フレーム
	public int		NextFrameAtEnd;
	public SwfAnimationPlayInfomation() {}
}

[AddComponentMenu("Obnedor/SwfAnimation")]
public class SwfAnimation : MonoBehaviour
{
	/// <summary>
	/// The step length is 1/FPS seconds and does not depend on the rendering frame rate.
	/// </summary>
	private int	FPS = 30;					// 表示設定
	/// <summary>
	/// 再生の始まりのmovieClip名
	/// ここに入ったmcから始まる
	/// </summary>
	public string	PlayMC = string.Empty;
	/// <summary>
	/// Kept as a float so fractional speeds accumulate; it is truncated on lookup. A PlaySpeed of
	/// 0.5 shows each frame for two steps.
	/// </summary>
	public float	DisplayingFrame = 1;	// スタートフレームの初期設定
	public float	PlaySpeed = 1;			//1で１フレーム
	public int		NextFrameAtEnd = 1;		// 終わりの参照先フレーム、丸数を指定する・mcの名前とフレーム数の和が1フレームぶんの名前になるから、0はフレーム0になるので機能しない
	public enum Align
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
		PivotObject
	}
	/// <summary>
	/// updateAnimation maps this to numbers 1 to 9 in a keypad layout; PivotObject maps to 0.
	/// </summary>
	public Align	align = Align.Center;		// 対称配置
	public string PivotObjectName = string.Empty;		// 参照先のDepth付き名称 alignが PivotObject の時に使われる
	public GameObject	SampleTexture;			// アタッチペースト用
	public GameObject	SourceSWFdata;			// SWFTextureコンポ用
	public bool		Playing = false;				// 再生フラグ
	private bool	bStartNow = false;				// 再生開始フラグ
	private  SwfTextures		SWFT;			// テクスチャ情報
	private  SwfDisplayTextures	SWF_DT;			// テクスチャ情報
	private UITexture			UIT;			// 最終表示テクスチャ情報
	private float				LastTime;		// 時間情報

	/// <summary>
	/// Used as a first-in, first-out queue.
	/// </summary>
	private System.Collections.Generic.List<SwfAnimationPlayInfomation> SAPI = new System.Collections.Generic.List<SwfAnimationPlayInfomation>(); // ベイクされた再生情報配列、（アニメーションをしていくたびに参照される）

	public delegate void OnFrame(SwfAnimation sa);
	public OnFrame onFrame;
	public delegate void OnFinish(SwfAnimation sa);
	public OnFinish onFinish;

	public void gotoAndPlay(string sMCname, int iFrame)
	{
		// bStartNow makes the first step subtract PlaySpeed before adding it back, so iFrame
		// itself is shown. Resetting LastTime stops earlier elapsed time from running as catch-up
		// steps.
		Playing = true;
		PlayMC = sMCname;
		DisplayingFrame = iFrame;
		bStartNow = true;
		LastTime = Time.time;
	}

	/// <summary>
	/// Calls setNextFrameAtEnd after PlayMC has changed, so the check runs against the new clip.
	/// Returns false if the end frame does not exist there.
	/// </summary>
	public bool gotoAndPlay(string sMCname, int iFrame, float fPlaySpeed, int iNextFrameAtEnd)
	{
		gotoAndPlay(sMCname, iFrame);
		setPlaySpeed(fPlaySpeed);
		return setNextFrameAtEnd(iNextFrameAtEnd);
	}

	public void setPlaySpeed(float fSpeed)
	{
		// Negative speeds become 0, which holds the current frame.
		if(fSpeed < 0) fSpeed = 0;
		PlaySpeed = fSpeed;
	}

	public void setLoop(bool bLoop)
	{
		// True loops back to frame 1. False stores 0, so the clip stops or moves to the queue at
		// its end.
		if(bLoop) NextFrameAtEnd = 1;
		else NextFrameAtEnd = 0;
	}

	public bool setNextFrameAtEnd(int iFrame)
	{
		// Requires SourceSWFdata with SwfTextures. An end frame missing from PlayMC stores 0, so
		// the clip ends instead of looping.
		SWFT = SourceSWFdata.GetComponent<SwfTextures>();
		if(SWFT.isFrameExists(PlayMC, iFrame)) {
			NextFrameAtEnd = iFrame;
			return true;
		}
		NextFrameAtEnd = 0;
		return false;
	}

	public void stop()
	{
		Playing = false;
	}

	// ベイクされた再生情報を復帰させる
	public void reserveNextPlayInformation(string sMCname, int iStartFrame, float fPlaySpeed, int iNextFrameAtEnd, bool bInit)
	{
		// With bInit the queue is emptied first; otherwise the request plays after those already
		// queued.
		if(bInit) removeReservedNextPlayInformation();	//bInit == true ,前の再生情報を破棄
		// 再生前に
		SwfAnimationPlayInfomation	buff = new SwfAnimationPlayInfomation();
		buff.MCname = sMCname;
		buff.StartFtame = iStartFrame;
		buff.PlaySpeed = fPlaySpeed;
		buff.NextFrameAtEnd = iNextFrameAtEnd;
		SAPI.Add(buff);
	}

	public void removeReservedNextPlayInformation()
	{
		// The always-true predicate empties the list.
		SAPI.RemoveAll(delegate(SwfAnimationPlayInfomation s) { return true;});	// 全件削除
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// limiter
		{
			// LastTime moves in whole steps, so leftover time carries to the next frame. At 30
			// fps, 0.05 s runs one step and carries about 0.0167 s. A long frame runs several
			// steps at once. Steps also run while stopped, so time is not saved up.
			float fLimitedTime = Time.time - LastTime;
			while(fLimitedTime >= 1.0f/FPS) {
				fLimitedTime -= 1.0f/FPS;
				LastTime += 1.0f/FPS;
				this.updateAnimation();
			}
		}
	}

	void updateAnimation()
	{
		// Each step re-fetches SwfTextures and UITexture and does nothing until playback, source
		// and display are all set.
		if(Playing == false) return;						// 再生チェック
		if(SourceSWFdata == null) return;					// 表示基礎情報のチェック
		SWFT = SourceSWFdata.GetComponent<SwfTextures>();
		if(SWFT == null) return;
		if(SampleTexture == null) return;
		UIT = SampleTexture.GetComponent<UITexture>();
		if(UIT == null) return;
		// PivotObject falls through to 0, which SwfTextures treats as anchoring on the named
		// object.
		int MC_Align = 0;
		switch(this.align)
		{
		case Align.BottomLeft:		MC_Align = 1;	break;
		case Align.Bottom:			MC_Align = 2;	break;
		case Align.BottomRight:		MC_Align = 3;	break;
		case Align.Left:			MC_Align = 4;	break;
		case Align.Center:			MC_Align = 5;	break;
		case Align.Right:			MC_Align = 6;	break;
		case Align.TopLeft:			MC_Align = 7;	break;
		case Align.Top:				MC_Align = 8;	break;
		case Align.TopRight:		MC_Align = 9;	break;
		}
		// Example: gotoAndPlay at frame 5 with speed 1 goes to 4 here and back to 5 below, so
		// frame 5 is shown.
		if(bStartNow) DisplayingFrame -= PlaySpeed;							// 再生開始直後の呼び出し時
		bStartNow = false;
		// 表示準備：現在の状態を、ここで使用するフレームへ&ヒットテスト用に参照したフレーム番号を記録
		int lastFrame = (int)DisplayingFrame;
		DisplayingFrame += PlaySpeed;
		SWF_DT = SWFT.getTextureInfo(PlayMC, (int)DisplayingFrame, MC_Align, PivotObjectName);		// 再生スピード分進めたフレームの表示情報を取得
		// bOver is set when the requested frame is past the clip's last frame that has objects.
		if(SWF_DT.bOver == true) {										// 終わりチェック
			if(NextFrameAtEnd <= 0) {
				if(SAPI.Count <= 0) {									// ベイクされた再生情報は存在する？
					// Steps back so the last valid frame stays shown before stopping.
					DisplayingFrame -= PlaySpeed;						// 最終フレームに戻す
					this.stop();										// 止まる（Playing=false）

					// #20130418 再生終了時のコールバック呼び出し
					if(onFinish != null) onFinish(this);
				}
				else {													// ベイクされた再生情報を復帰させて再開
					// bStartNow is set by gotoAndPlay, so the recursive call below shows exactly
					// the queued start frame in this same step instead of leaving a gap.
					this.gotoAndPlay(SAPI[0].MCname, SAPI[0].StartFtame, SAPI[0].PlaySpeed, SAPI[0].NextFrameAtEnd);
					SAPI.Remove(SAPI[0]);								// 復帰させた分は捨てる

					// #20130418 復帰再開動作のコールバック呼び出し
					if(onFinish != null) onFinish(this);

					updateAnimation();									// 復帰させた再生情報で更新して終了する
					return;
				}
			}
			else {
				// Jumps straight to the end frame with no PlaySpeed subtraction, and the frame
				// info is then fetched again for it.
				DisplayingFrame = NextFrameAtEnd;						// mc名とフレーム数の和が次のフレームが自分になってループする可能性がある
			}
			SWF_DT = SWFT.getTextureInfo(PlayMC, (int)DisplayingFrame, MC_Align, PivotObjectName);
		}
		// Only the first object with a texture is displayed; the others in the frame are ignored.
		for(int i=0; i < SWF_DT.Num; i++) {
			if(SWF_DT.TexBuf[i] != null) {
				// わがやTexture情報を割り当てる
				UIT.mainTexture = SWF_DT.TexBuf[i];
				// MakePixelPerfect で行われちゃってる物言の一つで、切り出していたテクスチャのピクセル数が反映されてしまう
				// PivotObjectでの切り出しに置いて、欠けて表示されているように見える原因はそれ
				// このパッチを掛けた場合、PivotObject以外はこちらを使うべき。フレームごとのサイズ差分が発生するので
				UIT.MakePixelPerfect();
				// Position and scale are set after MakePixelPerfect. The position comes from the
				// aligned coordinates, and the scale comes from the object's SX and SY.
				SampleTexture.transform.localPosition = new Vector3(SWF_DT.X[i],SWF_DT.Y[i],0);
				SampleTexture.transform.localScale = new Vector3(SWF_DT.Width[i],SWF_DT.Height[i],1);
				break;
			}
		}
		// #20130419 フレームが切り替わったタイミングでそのフレーム番号を通知する
		if(onFrame != null && (int)DisplayingFrame != lastFrame) onFrame(this);
	}
	/// <summary>
	/// Root must already carry SwfAnimation. This moves Textures under Root, creates a
	/// DisplayTexture child with a top-left-pivot UITexture, and points the animation at both.
	/// </summary>
	public static void setSwfAnimationTree(GameObject Root, GameObject Textures)
	{
		Textures.transform.parent = Root.transform;	// root下にtexture出力ツリーを入れていく
		UITexture uit;
		GameObject DisplayTexture = new GameObject("DisplayTexture");	// 画像及び表示の管理
		DisplayTexture.transform.parent = Root.transform;
		DisplayTexture.AddComponent("UITexture");
		uit = DisplayTexture.GetComponent<UITexture>();
		// The shader is looked up by name.
		Shader ds = Shader.Find("Unlit/Transparent Colored");
		uit.shader = ds;
		uit.MakePixelPerfect();
		uit.pivot = UIWidget.Pivot.TopLeft;
		SwfAnimation sa = Root.GetComponent<SwfAnimation>();
		sa.SourceSWFdata = Textures;
		sa.SampleTexture = DisplayTexture;
	}
}
}
