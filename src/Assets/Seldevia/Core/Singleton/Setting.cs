/*
 * Holds inspector-set configuration on a singleton component and exposes it through static
 * properties that read the instance. It covers screen, image and script sizes with the scale
 * factors derived from them, frame rate, flick thresholds, history limit, colors, text sets,
 * layers, selections, per-location path sets and text layout. Awake turns the serialized arrays
 * into dictionaries and lists, computes the text cell and font sizes, and resolves an Auto data
 * location from the platform. The nested serializable classes are the shapes the inspector edits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScenarioEngine{
public class Setting : Singleton<Setting> {

	public const string DEFAULT_KEY = "def";

	/** 読み込み先の種類 */
	public enum DataLocation {
		WindowsLocal,
		PhoneResource,
		PhoneSD,
		PhoneDownload,

		Auto,
	}
	public enum LayerType
	{
		Normal,
		Texture,
		Text,
		LineCursor,
		PageCursor,
		TextureList,
	}

	/// <summary>
	/// Screen width in pixels, the numerator of both horizontal scale factors.
	/// </summary>
	[SerializeField]
	private int _width;

	/** 画面上の横幅(px) */
	static public new int width {
		get { return instance._width; }
		private set { instance._width = value; }
	}

	[SerializeField]
	private int _height;
	/** 画面上の高さ(px) */
	static public new int height {
		get { return instance._height; }
		private set { instance._height = value; }
	}

	[SerializeField]
	private int _imageWidth;
	/** 画像での横幅(px) */
	static public new int imageWidth {
		get { return instance._imageWidth; }
		set { instance._imageWidth = value; }
	}

	[SerializeField]
	private int _imageHeight;
	/** 画像での高さ(px) */
	static public new int imageHeight {
		get { return instance._imageHeight; }
		set { instance._imageHeight = value; }
	}

	[SerializeField]
	private int _scriptWidth;
	/** スクリプトの横幅(px) */
	static public int scriptWidth {
		get { return instance._scriptWidth; }
		set { instance._scriptWidth = value; }
	}

	[SerializeField]
	private int _scriptHeight;
	/** スクリプトの高さ(px) */
	static public int scriptHeight {
		get { return instance._scriptHeight; }
		set { instance._scriptHeight = value; }
	}

	/** 画像のスケール */
	static public Vector2 imageScale {
		get { return new Vector2(imageScaleX, imageScaleY); }
	}

	/** 画像の横軸のスケール
	 */
	static public float imageScaleX {
		// Screen width over image width, e.g. 1080 / 540 = 2.0; this is float division, so a zero
		// imageWidth gives an infinite or NaN result rather than an exception.
		get { return (float)instance._width / (float)instance._imageWidth; }
	}

	/** 画像の縦軸のスケール
	 */
	static public float imageScaleY {
		get { return (float)instance._height / (float)instance._imageHeight; }
	}

	/** スクリプトのスケール */
	static public Vector2 scriptScale {
		get { return new Vector2(scriptScaleX, scriptScaleY); }
	}

	/** スクリプトの横軸のスケール
	 */
	static public float scriptScaleX {
		// The same ratio against the script width, e.g. 1080 / 720 = 1.5.
		get { return (float)instance._width / (float)instance._scriptWidth; }
	}

	/** スクリプトの縦軸のスケール
	 */
	static public float scriptScaleY {
		get { return (float)instance._height / (float)instance._scriptHeight; }
	}

	[SerializeField]
	private Rect _rectForCentering;
	/** カメラ中心座標（原点座標） */
	static public Rect rectForCentering { get { return instance._rectForCentering; } }

	[SerializeField]
	private int _fps;
	/** フレームレート */
	static public int fps { get { return instance._fps; } }

	[SerializeField]
	private Flick _flick;
	static public Flick flick{
		get{ return instance._flick; }
	}

	[SerializeField]
	private int _historyLength;
	/** 履歴の保存上限数 */
	static public int historyLength { get { return instance._historyLength; } }

	[SerializeField]
	private ColorInfo[] _color;
	/// <summary>
	/// Filled in Awake from _color; empty until then.
	/// </summary>
	private Dictionary<string, Color> _colorDictionary = new Dictionary<string, Color>();
	/** カラー名からColor値を取得するカラー辞書 */
	static public Dictionary<string, Color> color { get { return instance._colorDictionary; } }


	[SerializeField]
	private string[] _shakeLayerName;
	/// <summary>
	/// Replaced in Awake by a copy of _shakeLayerName, so edits to the list leave the serialized
	/// array as it is.
	/// </summary>
	private List<string> _shakeLayerNameList = new List<string>();
	/**ぶるぶるを適応させるレイヤー名*/
	static public List<string> shakeLayerName { get { return instance._shakeLayerNameList; } }

	[SerializeField]
	private DataLocation _location = DataLocation.Auto;
	static public DataLocation location{
		get { return instance._location; }
		set { instance._location = value; }
	}

	[SerializeField]
	private Path _windowPath;
	static public Path windowPath {
		get { return instance._windowPath; }
	}

	[SerializeField]
	private Path _phoneResourcePath;
	static public Path phoneResourcePath {
		get { return instance._phoneResourcePath; }
	}

	[SerializeField]
	private Path _phoneDownloadPath;
	static public Path phoneDownloadPath {
		get { return instance._phoneDownloadPath; }
	}

	[SerializeField]
	private Path _phoneSDPath;
	static public Path phoneSDPath {
		get { return instance._phoneSDPath; }
	}

	[SerializeField]
	private Text _text;
	/** テキストの設定値 */
	static public Text text { get { return instance._text; } }

	[SerializeField]
	private TextSet[] _textSet;
	private Dictionary<string, TextSet> _textSetDictionary = new Dictionary<string, TextSet>();
	/** テキスト表示のセットを取得するテキスト表示辞書 */
	static public Dictionary<string, TextSet> textSet { get { return instance._textSetDictionary; } }

	[SerializeField]
	private Layer[] _layer;
	private List<Layer> _layerList = new List<Layer>();
	/** 最初に読み込むレイヤーのリスト（_layer内にあるnameを持つレイヤーのみ作成する） */
	static public List<Layer> layer { get { return instance._layerList; } }

	[SerializeField]
	private Selection[] _selection;
	private List<Selection> _selectionList = new List<Selection>();
	static public List<Selection> selection { get { return instance._selectionList; } }

	/**
	初期設定(シーン上での最初の実行前)
	*/
	protected override void Awake() {
		base.Awake();

		// 色辞書作成
		foreach (ColorInfo c_info in _color) {
			if (String.IsNullOrEmpty(c_info.name)) {
				continue;
			}
			// Empty names are skipped, and a later entry with the same name overwrites an earlier
			// one; text sets below follow the same rule.
			_colorDictionary[c_info.name] = c_info.color;
		}

		// テキストセット辞書作成
		foreach (TextSet t_info in _textSet) {
			if (String.IsNullOrEmpty(t_info.name)) {
				continue;
			}
			_textSetDictionary[t_info.name] = t_info;
		}

		_shakeLayerNameList = _shakeLayerName.ToList();

		_selectionList = _selection.ToList();

		// 標準レイヤーリスト設定
		_layerList = _layer.ToList();

		// Runs after the lists are built; it computes cell and font sizes from the serialized line
		// count, or picks a count when that is 0.
		text.ResetSetting();

		// Only Auto is resolved; a location chosen in the inspector is kept.
		if(location == DataLocation.Auto){
			switch(Application.platform){
				case RuntimePlatform.WindowsEditor:
					location = DataLocation.WindowsLocal;
					break;

				case RuntimePlatform.WindowsPlayer:
					location = DataLocation.WindowsLocal;
					break;

				case RuntimePlatform.OSXEditor:
					location = DataLocation.WindowsLocal;
					break;

				case RuntimePlatform.OSXPlayer:
					location = DataLocation.WindowsLocal;
					break;

				// iPhone and Android players read from the download location; the listed desktop
				// and editor platforms and any unlisted one use WindowsLocal.
				case RuntimePlatform.IPhonePlayer:
					location = DataLocation.PhoneDownload;
					break;

				case RuntimePlatform.Android:
					location = DataLocation.PhoneDownload;
					break;

				default:
					location = DataLocation.WindowsLocal;
					break;
			}
		}
	}

	/** レイヤー設定値 */
	[Serializable]
	public class Layer
	{
		/** 親レイヤーを親として自動生成するレイヤー名 */
		public string name;

		public LayerType type;
		public float x;
		public float y;
		public float z;
		public bool isActive;

		/** [画像]幅(px) */
		public int width;
		/** [画像]高さ(px) */
		public int height;

		/** [画像]レイヤー画像名 */
		public string image;
		/** [ラインカーソル・改ページカーソル]prefab名 */
		public string cursorPrefabName;

		/// <summary>
		/// Optional fields default to zero or empty, and the layer starts active.
		/// </summary>
		public Layer(string name, LayerType type, float x, float y, float z)
		{
			this.name = name;
			this.type = type;
			this.x = x;
			this.y = y;
			this.z = z;
			this.isActive = true;

			// default of option
			this.width = 0;
			this.height = 0;
			this.image = String.Empty;
			this.cursorPrefabName = String.Empty;
		}
	}

	/** テキスト設定値（自動）
	 */
	[Serializable]
	public class AutoSettingTextInfo {
		/// <summary>
		/// Each min/max pair is an endpoint; AutoRessetSetting interpolates between them by screen
		/// width in inches.
		/// </summary>
		[SerializeField]
		private int  _minNumOfLine          = 15;
		[SerializeField]
		private float _minScreenInch        = 1.96f;
		[SerializeField]
		private float _minCellToFontSize    = 0.8f;
		[SerializeField]
		private float _minHeightToWidth     = 1.1f;

		[SerializeField]
		private int  _maxNumOfLine          = 25;
		[SerializeField]
		private float _maxScreenInch        = 5.81f;
		[SerializeField]
		private float _maxCellToFontSize    = 0.9f;
		[SerializeField]
		private float _maxHeightToWidth     = 1.3f;

		/**1行の最小行数（最低保証想定値）*/
		public int    minNumOfLine          { get { return _minNumOfLine; } }
		/**行数最小時の対応画面サイズ（インチ）*/
		public float  minScreenInch         { get { return _minScreenInch; } }
		/**行数最小時のフォントサイズに対するセルの値*/
		public float  minCellToFontSize     { get { return _minCellToFontSize; } }
		/**行数最小時のセルに対する行間の値*/
		public float  minHeightToWidth      { get { return _minHeightToWidth; } }

		/**1行の最大行数（将来想定値）*/
		public int    maxNumOfLine          { get { return _maxNumOfLine; } }
		/**行数最大時の対応画面サイズ（インチ）*/
		public float  maxScreenInch         { get { return _maxScreenInch; } }
		/**行数最大時のフォントサイズに対するセルの値*/
		public float  maxCellToFontSize     { get { return _maxCellToFontSize; } }
		/**行数最大時のセルに対する行間の値*/
		public float  maxHeightToWidth      { get { return _maxHeightToWidth; } }
	}

	/** テキスト設定値
	 */
	[Serializable]
	public class Text {
		/**テキストの自動設定画面寸法値*/
		[SerializeField]
		public AutoSettingTextInfo  info;

		/**フォントサイズ*/
		[HideInInspector]
		public int size;
		/**行のセルの横幅*/
		[HideInInspector]
		public float cellWidth;
		/**行のセルの高さ*/
		[HideInInspector]
		public float cellHeight;

		/// <summary>
		/// Languages selectable by useLanguage; each pairs a font with its resource path.
		/// </summary>
		[SerializeField]
		private Language[] _dynamicFont;

		/**フォントを使用する言語管理*/
		public Font dynamicFont{
			get{
				// Indexes the language array by useLanguage, so at least one Language entry is
				// needed.
				return _dynamicFont[useLanguage].dynamicFont;
			}
		}

		private int _useLanguage;
		/**使用言語の指定 */
		public int useLanguage{
			get{
				return _useLanguage;
			}set{
				// Out-of-range values are ignored, and the previous language stays selected.
				if(0<=value && value<_dynamicFont.Length){
					_useLanguage = value;
				}
			}
		}

		/**言語リソースへのパス*/
		public string languagePath{
			// Resource path of the selected language, indexed the same way as dynamicFont.
			get{
				return _dynamicFont[useLanguage].path;
			}
		}

		/**言語数*/
		public int languageCount{
			get{
				return _dynamicFont.Length;
			}
		}

		/**BaseLayerの横幅(px) */
		[SerializeField]
		private int baseLayerWidth = 500;

		/**1行の行数 0の時は自動設定 */
		[SerializeField]
		private int _numOfLine = 20;
		/// <summary>
		/// Starts at -1, so any read before a layout has been computed triggers one.
		/// </summary>
		private int previousNumOfLine = -1;
		public int numOfLine {
			get {
				// Lazy recompute: after numOfLine = 25, the next read recomputes cells and font
				// size; after numOfLine = 0, it lays out automatically and returns the chosen
				// count.
				if(_numOfLine != previousNumOfLine){
					ResetSetting();
				}
				return _numOfLine;
			}
			set { _numOfLine = value; }
		}

		/** セルに対するフォントのサイズ */
		public float cellToFontSize = 0.9f;

		/** セルの行間に対するセルの横幅 */
		public float heightToWidth = 1.1f;

		/** 文字間隔 */
		public float interval = 0.04f;

		/**予備文字数*/
		public int reserveCount = 100;

		/** 半角英数字 */
		public string alphanumeric = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!?\"#$%&()[]{}<>=+-*/,.:;@'\\^_`|~ ";

		/**半角英数字を強制的に半角文字にする。*/
		public bool isAlphanumericHalf = true;

		/**行頭に受け付けない文字「。.、（）<<>>?！」など*/
		public string notPermittedAtStartCharacters = ",)]｝、〕〉》」』】〙〗〟’”｠»ゝゞーァィゥェォッャュョヵヶぁぃぅぇぉっゃゅょゕゖ　‐゠–〜～?!‼⁇⁈⁉・:;/。.";
		/**行末に受け付けない文字「({[<<」など*/
		public string notPermittedAtEndCharacters = "([｛〔〈《「『【〘〖〝‘“｟«";

		public void ResetSetting() {
			if (_numOfLine == 0) {
				AutoRessetSetting();
			} else {
				ResetSetting(_numOfLine);
			}
		}

		/**
		各行数からテキスト設定（自動）
		*/
		private void AutoRessetSetting() {
			// Starts from the minimum values, which remain when no positive DPI is available.
			int    wkNumOfLine = info.minNumOfLine;
			float wkHeightToWidth = info.minHeightToWidth;
			float wkCellToFontSize = info.minCellToFontSize;
			float monitorDPI = Screen.dpi;
//実験表示
			monitorDPI = 1f;
			// The guard skips interpolation when the DPI is not positive.
			if(monitorDPI > 0f){
				float screenInchWidth = Screen.currentResolution.width/monitorDPI;
				screenInchWidth = 4.5f;

				// Screens at or above maxScreenInch get every max value; screens at or below
				// minScreenInch get every min value.
				if(       screenInchWidth >= info.maxScreenInch) {
					wkNumOfLine         = info.maxNumOfLine;
					wkHeightToWidth     = info.maxHeightToWidth;
					wkCellToFontSize    = info.maxCellToFontSize;
	
				} else if(screenInchWidth <= info.minScreenInch) {
					wkNumOfLine         = info.minNumOfLine;
					wkHeightToWidth     = info.minHeightToWidth;
					wkCellToFontSize    = info.minCellToFontSize;

				} else {
					// Linear position between the two sizes; with the defaults at 4.5 inches, sib
					// = (4.5 - 1.96) / (5.81 - 1.96) ≈ 0.66.
					float sib = (screenInchWidth - info.minScreenInch) / (info.maxScreenInch - info.minScreenInch);
					// The line count rounds down: 15 + floor(10 × 0.66) = 21, while the ratios
					// interpolate without rounding.
					wkNumOfLine         = info.minNumOfLine         + Mathf.FloorToInt((info.maxNumOfLine - info.minNumOfLine) * sib);
					// Height ratio likewise: 1.1 + 0.2 × 0.66 ≈ 1.23, and the cell ratio 0.8 + 0.1
					// × 0.66 ≈ 0.87.
					wkHeightToWidth     = info.minHeightToWidth     + (info.maxHeightToWidth - info.minHeightToWidth)         * sib;
					wkCellToFontSize    = info.minCellToFontSize    + (info.maxCellToFontSize - info.minCellToFontSize)       * sib;
				}
			}

			ResetSetting(wkNumOfLine, wkHeightToWidth, wkCellToFontSize);
		}

		private void ResetSetting(int numOfLine) {
			// Fixed line count, with the heightToWidth and cellToFontSize fields as ratios.
			ResetSetting(numOfLine, heightToWidth, cellToFontSize);
		}

		/**
		指定した行数からテキスト設定
		@param [in] numOfLine 指定行
		*/
		private void ResetSetting(int numOfLine, float heightToWidth, float cellToFontSize) {
			// Overwrites the line count, so after an automatic layout numOfLine reports the
			// computed count instead of 0.
			_numOfLine = numOfLine;

			// With the default width 500 and 20 lines, cells are 25 px wide and 27.5 px high at
			// ratio 1.1, and size = ceil(25 × 0.9) = 23.
			cellWidth = (float)baseLayerWidth / numOfLine;
			cellHeight = cellWidth * heightToWidth;

			size = Mathf.CeilToInt(cellWidth * cellToFontSize);
			// Recorded last, so the numOfLine getter sees the layout as current.
			previousNumOfLine = numOfLine;
		}


		/**フォント名と、ファイルパスをまとめるクラス*/
		[Serializable]
		public class Language
		{
			/**編集時ドラッグできるFont*/
			public Font dynamicFont;
			/**リソースへのパス*/
			public string path;
		}
}
	/** フリック設定値
	 */
	[Serializable]
	public class Flick {
		/** フリック認識時間 */
		public float time;
		/** フリック認識距離 */
		public float distance;

		/** コンストラクタ
		 */
		public Flick(float time, float distance) {
			this.time = time;
			this.distance = distance;
		}
	}

	/** セレクション設定値
	 */
	[Serializable]
	public class Selection
	{
		/** 親レイヤーを親として自動生成するレイヤー名 */
		public string name;
		/** prefab名 */
		public string prefabName;
		/** セレクションの列数　列数が0の場合は自動計算 */
		public int numOfColumn;

		public Selection(string name, string prefabName, int numOfColumn)
		{
			this.name = name;
			this.prefabName = prefabName;
			this.numOfColumn = numOfColumn;
		}
	}

	/** パス設定値
	 */
	[Serializable]
	public class Path {
		/** 「読み込みパスリスト」ファイル（拡張子無し） */
		public string pathList;
		/** 「スクリプト」格納ディレクトリ（サブディレクトリ含む） */
		public string scriptDir;
		/** 「画像･動画」格納ディレクトリ（サブディレクトリ含む） */
		public string imageDir;
		/** 「音」格納ディレクトリ（サブディレクトリ含む） */
		public string soundDir;
		/** 最初に実行するスクリプト名（拡張子無し） */
		public string firstScriptFilename;
		/** 定義を記載しているスクリプト名（拡張子無し）*/
		public string defineFilename;
		/** 設定ファイル名（拡張子無し） */
		public string topScriptFilename;

		/**
		 * コンストラクタ
		 * 
		 */
		public Path() {
			// Every path starts empty rather than null.
			pathList = string.Empty;
			scriptDir = string.Empty;
			imageDir = string.Empty;
			soundDir = string.Empty;
			firstScriptFilename = string.Empty;
			defineFilename = string.Empty;
			topScriptFilename = string.Empty;
		}
	}

	/** カラー情報 */
	[Serializable]
	public class ColorInfo {
		/** カラー名 */
		public string name;
		/** Color値 */
		public Color color;
	}

	/** テキスト表示のセット設定値 */
	[Serializable]
	public class TextSet {
		/// <summary>
		/// Key in the textSet dictionary; sets with an empty name are left out.
		/// </summary>
		public string name;
		/** テキスト表示レイヤー名 */
		public string textLayer;
		/** 名前表示レイヤー名 */
		public string nameLayer;

		public TextSet(string name, string textLayer, string nameLayer) {
			this.name = name;
			this.textLayer = textLayer;
			this.nameLayer = nameLayer;
		}
	}
}

}
