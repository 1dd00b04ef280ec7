/*
 * Runs the same height correction as NGUIAutoScreenScaler, but reads the screen through the
 * serialized SCREEN_WIDTH, SCREEN_HEIGHT and SCREEN_ORIENTATION fields. setScreenSize copies
 * Screen into those fields in Awake and before every UpdateScale, so the inspector shows the
 * values actually in use. There is no ExecuteInEditMode here, so it only runs in play mode.
 */
using UnityEngine;


/// <summary>
/// NGUI自动屏幕调节器（デバッグ用）
/// 目的是为实现统一的UI小变化平滑，大变化离散的显示效果
/// 将解析尺寸（ManualWidth，ManualHeight)传进使用。
/// </summary>
[AddComponentMenu("Obnedor/NGUIAutoScreenScalerWithDebug")]
public class NGUIAutoScreenScalerWithDebug : MonoBehaviour {
	
	private ScreenOrientation currentOrientation;		// 屏幕横竖判定
	private UIRoot uiRoot_;

	/// <summary>
	/// 广告目的显示域幅
	/// 这个高度从屏幕最上面到广告栏的最下面
	/// 要在现存代表高度的纵向的要素所属的UIRoot的managerHeight（领域管理解析）进行修正
	/// </summary>
	public int manualWidth = 640;
	public int manualHeight = 960;

	/// <summary>
	/// Screen parameters for DEBUG
	/// </summary>
	[SerializeField] int SCREEN_WIDTH = 480;
	/// <summary>
	/// These defaults are only visible before Awake. During play, Update overwrites them from
	/// Screen before UpdateScale reads them, so an inspector edit lasts at most until the next
	/// frame.
	/// </summary>
	[SerializeField] int SCREEN_HEIGHT = 800;
	[SerializeField] ScreenOrientation SCREEN_ORIENTATION = ScreenOrientation.Portrait;

	private void setScreenSize() {
		SCREEN_WIDTH = Screen.width;
		SCREEN_HEIGHT = Screen.height;
		SCREEN_ORIENTATION = Screen.orientation;
	}

	private void Awake() {
		setScreenSize();
		// The orientation is cached from the copied field, so CheckOrientation compares it against
		// the same source.
		currentOrientation = SCREEN_ORIENTATION;

		uiRoot_ = GetComponent<UIRoot>();
		UpdateScale();
	}

	private void Start() {
	}

	private void Update() {
		setScreenSize();
		UpdateScale();
	}

	private void UpdateScale() {
		// Returns when there is no UIRoot or a design size is not positive, keeping manualHeight
		// out of the divisor.
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) return;

		int createHeight = manualHeight;

		// リターナブル領域（広い画面域）の指定サイズ（manualWidth, manualHeight）に対する、ゲーム本体（解析）サイズの割合
		float rateManualSizeHW = (float)(SCREEN_HEIGHT * manualWidth) / (float)(SCREEN_WIDTH * manualHeight);

		// 広い画面域（必要解析サイズ）でゲーム解析を作成することになるため、そのサイズに広告枠を指定する
		if (rateManualSizeHW > 1f) {
			// With the 480×800 defaults and a 640×960 design, the ratio is 800*640/(480*960) ≈
			// 1.111, so the height becomes (int)1066.67 = 1066.
			createHeight = (int)(createHeight * rateManualSizeHW);
		}

		// ゲーム本体の解析に、解析サイズを設定する
		if (uiRoot_.manualHeight != createHeight) {
			uiRoot_.manualHeight = createHeight;
		}
		// ピクセル穴防ぎ（効果はない？）
		if (uiRoot_.minimumHeight > 1) uiRoot_.minimumHeight = 1;
		if (uiRoot_.maximumHeight < int.MaxValue) uiRoot_.maximumHeight = int.MaxValue;
	}
	
	/// <summary>
	/// 表示エリアの縦サイズを取得する
	/// </summary>
	/// <returns>縦サイズ</returns>
	public int dispAreaHeight() {
		int dispAreaHeight = uiRoot_.activeHeight;
		return dispAreaHeight;
	}

	/// <summary>
	/// 表示エリアの横サイズを取得する
	/// </summary>
	/// <returns>横サイズ</returns>
	public int dispAreaWidth() {
		// Example: an activeHeight of 1066 on a 480×800 screen gives ceil(1066*480/800) =
		// ceil(639.6) = 640.
		int dispAreaWidth = Mathf.CeilToInt((float)(uiRoot_.activeHeight * SCREEN_WIDTH) / (float)SCREEN_HEIGHT);
		return dispAreaWidth;
	}

	/// <summary>
	/// 向きが変わったらスケールを反転させる
	/// </summary>
	private void CheckOrientation() {
		// Swaps the design width and height when the copied orientation differs from the cached
		// one.
		if (currentOrientation != SCREEN_ORIENTATION) {
			currentOrientation = SCREEN_ORIENTATION;
			int bufInt = manualWidth;
			manualWidth = manualHeight;
			manualHeight = bufInt;
		}
	}

	private void OnGUI() {
	}
}
