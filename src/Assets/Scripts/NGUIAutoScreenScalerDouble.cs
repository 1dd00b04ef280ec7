/*
 * Applies the same height correction as the single scaler, but derives the design size instead of
 * taking it directly. The width is manualWidth, or manualWidth_Large on large screens. The height
 * is that width times a landscape ratio that Aspect picks for the device. The derived pair is kept
 * in manualWidthFix and manualHeightFix, then drives UIRoot.manualHeight on Awake and on every
 * Update, including in the editor.
 */
using UnityEngine;

/// <summary>
/// NGUI自动屏幕调节器（有2个UI尺寸角色者）
/// 目的是为实现统一的UI小变化平滑，大变化离散的显示效果
/// 将解析尺寸（ManualWidth，ManualHeight)传进使用。
/// 合并两个管理屏幕分辨率的manualWidth等值。
/// </summary>
[AddComponentMenu("Obnedor/NGUIAutoScreenScalerDouble")]
[ExecuteInEditMode]
public class NGUIAutoScreenScalerDouble : MonoBehaviour {

	/// <summary>
	/// 纵横比修正结果值
	/// </summary>
	private int manualWidthFix;
	/// <summary>
	/// Both values are recomputed at the start of every UpdateScale, so they hold the design size
	/// from the last call.
	/// </summary>
	private int manualHeightFix;

	/// <summary>
	/// 广告目的显示域幅
	/// 这个高度从屏幕最上面到广告栏的最下面
	/// 要在现存代表高度的纵向的要素所属的UIRoot的managerHeight（领域管理解析）进行修正
	/// </summary>
	public int manualWidth = 640;
	public int manualHeight = 960;

	/// <summary>
	/// 大きな画面サイズ用
	/// </summary>
	public int manualWidth_Large = 1080;
	public int manualHeight_Large = 1620;

	/// <summary>
	/// manualWidth_Large以上になり判定の基準
	/// true:横, false:縦
	/// </summary>
	private bool checkByWidth = true;

	private UIRoot uiRoot_;

	private void Awake() {
		uiRoot_ = GetComponent<UIRoot>();
		UpdateScale();
	}

	private void Start() {
	}

	private void Update() {
		UpdateScale();
	}

	private void UpdateScale() {
		// NOTICE: ManualHeightは連動な値を採用（演算のために）

		// 画面横・縦のどちらがでかいとき大きいサイズが入るか
		bool isLarge = false;

		// manualWidthは自身の演算・修正に使われるので、ヨロシク
		int manualWidthAnswer = manualWidth;

		// checkByWidth starts as true, and with that value the large width is chosen when
		// Screen.width ≥ manualWidth_Large. With the defaults, a 1080-pixel-wide screen uses 1080
		// and a 720-pixel-wide screen keeps 640.
		if (checkByWidth) {
			// 横が大きいとき
			if (Screen.width >= manualWidth_Large) isLarge = true;
		} else {
			// 縦が大きいとき
			if (Screen.height >= manualHeight_Large) isLarge = true;
		}
		// Only the width switches here; the height is derived from it afterwards.
		if (isLarge) manualWidthAnswer = manualWidth_Large;
		manualWidthFix = manualWidthAnswer;

		// 縦横比修正
		float rateLandscape;
		// The ratio comes from Aspect.getAspectRaitoLandscape for whichever case
		// isOverIPHONE5byRate selects.
		if (Aspect.isOverIPHONE5byRate()) {
			// iPhone5px相当（＆それ以上）の縦横比がデバイスの場合は、16:9に固定して上下に空白を作る
			rateLandscape = Aspect.getAspectRaitoLandscape(Aspect.LandscapeRaito.W16H9);
		} else {
			// iPhone5px相当以下の縦横比がデバイスの場合は、3:2で表示して広告を消す
			rateLandscape = Aspect.getAspectRaitoLandscape(Aspect.LandscapeRaito.W3H2);
		}
		// The cast truncates toward zero, so the derived height is a whole number of UI units.
		manualHeightFix = (int)(manualWidthFix * rateLandscape);

		// The derived sizes are already stored before this guard, so they update even when no
		// UIRoot is attached. A non-positive size stops here, before the division.
		if (!uiRoot_ || manualWidthFix <= 0 || manualHeightFix <= 0) return;

		int heightFix = manualHeightFix;

		// リターナブル領域（広い画面域）の指定サイズ（manualWidth, manualHeight）に対する、ゲーム本体（解析）サイズの割合
		float rateManualSizeHW = (float)((Screen.height * manualWidthFix))/(float)(Screen.width * heightFix);

		// 広い画面域（必要解析サイズ）でゲーム解析を作成することになるため、そのサイズに広告枠を指定する
		if (1.0f < rateManualSizeHW) {
			// The height grows only when the screen is proportionally taller than the derived
			// pair. Example: 1080×1620 on a 1080×2400 screen gives 2400*1080/(1080*1620) ≈ 1.4815,
			// so the height becomes 2400 and the full 1080 width stays visible.
			heightFix = (int)(heightFix * rateManualSizeHW);
		}

		// ゲーム本体の解析に、解析サイズを設定する
		if (uiRoot_.manualHeight != heightFix) {
			// The root is only written when the value changes.
			uiRoot_.manualHeight = heightFix;
		}
		// ピクセル穴防ぎ（効果はない？）
		if (uiRoot_.minimumHeight > 1) uiRoot_.minimumHeight = 1;
		// Opens the root's height limits so they cannot override the computed height.
		if (uiRoot_.maximumHeight < int.MaxValue) uiRoot_.maximumHeight = int.MaxValue;
	}
}
