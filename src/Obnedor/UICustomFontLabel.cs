/*
 * Draws a text string as a row of UISprites, one child sprite per character looked up in a
 * UICustomFont. Setting text, align, depth or superimpose raises hadChanged; in edit mode the
 * change applies at once, while in play mode Update applies it and clears the flag. Applying runs
 * PoolCheck, CharacterCollect and Positioning in that order, so the pool is sized before sprites
 * are assigned and laid out.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Obnedor/NGUIExtends/UICustomFontLabel")]
[ExecuteInEditMode]
public class UICustomFontLabel : MonoBehaviour
{
	public UICustomFont customFont = null;
	public UIAtlas overrideAtlas = null;

	UIAtlas activeAtlas
	{
		get {
			if( customFont == null)return null;

			return overrideAtlas != null ? overrideAtlas : customFont.atlas;
		}
	}

	[SerializeField]
	private bool _hadChanged = false;

	[SerializeField]
	private Align _align = Align.MiddleCenter;

	[SerializeField]
	private int _depth = 0;

	[SerializeField]
	private float _superimpose = 0.0f;

	[SerializeField]
	private string _text = string.Empty;

	public bool hadChanged
	{
		get { return _hadChanged; }
		set {
			if( _hadChanged != value) {
				_hadChanged = value;
				// Only a false-to-true change acts, and only outside play mode; Update clears the
				// flag in both modes because the script also runs in the editor.
				if( _hadChanged && Application.isPlaying == false)ChangeProperty();
			}
		}
	}

	public Align align
	{
		get { return _align; }
		set {
			if( _align != value) {
				_align = value;
				hadChanged = true;
			}
		}
	}
	public string text
	{
		get { return _text; }
		set {
			if( _text != value) {
				_text = value;
				hadChanged = true;
			}
		}
	}
	public int depth
	{
		get { return _depth; }
		set {
			if( _depth != value) {
				_depth = value;
				hadChanged = true;
			}
		}
	}

	public float superimpose
	{
		get { return _superimpose; }
		set {
			if( _superimpose != value) {
				_superimpose = value;
				hadChanged = true;
			}
		}
	}

	public int spritePoolCount { get { return spritePool.Count; } }
	public float width {get ; private set;}

	void OnEnable()
	{
		// The pool is not serialized, so it is null after each load; existing child sprites,
		// inactive ones included, are adopted before the first apply.
		if( spritePool == null) {
			spritePool = new List<UISprite>();
			UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
			if(sprites != null) {
				spritePool.AddRange(sprites);
			}
			ChangeProperty();
		}
	}
	// スクリプトインスタンスがロードされた時に呼ばれる
	void Awake () 
	{
	}

	void Start () 
	{
	}
	
	// フレーム毎に呼ばれる更新関数
	void Update () 
	{	
		if( hadChanged ) {
			ChangeProperty();
			hadChanged = false;
		}
	}

	void ChangeProperty()
	{
		PoolCheck();
		CharacterCollect();
		Positioning();
	}

	 void Cleanup()
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		foreach( UISprite sp in sprites ) {
			if(!spritePool.Contains(sp)) {
				NGUITools.Destroy(sp.gameObject);
			}
		}
	}

	void CharacterCollect()
	{
		// Empty text leaves nothing to do, because PoolCheck has already emptied the pool.
		if( text.Length <= 0) return;

		using(IEnumerator<UISprite> e = spritePool.GetEnumerator()){
			string spn = null;
			for( int i = 0; i < text.Length; i++){
				spn = customFont.GetSpriteName(text[i]);
				// A character without a sprite logs an error and uses no pool sprite, so for "1a2"
				// with no sprite for 'a', two sprites show and the third is hidden below.
				if(spn != null) {
					if(e.MoveNext()==false) {
						Debug.LogError("[UICustomFontLabel] SpritePool Length Error : "+gameObject.name);
					}
					e.Current.atlas = activeAtlas;

					e.Current.gameObject.SetActive(true);
					e.Current.spriteName = spn;
					e.Current.MakePixelPerfect();

				}else {
					// Logs the character and the low byte of its code in hex.
					Debug.LogError("[UICustomFontLabel] Not find Character:"+gameObject.name+string.Format(" char:{0}{1:x}",text[i],(byte)(text[i])));
				}
			}
			while(e.MoveNext()){
				e.Current.gameObject.SetActive(false);
			}
		}
	}

	void Positioning()
	{
		float width = 0;
		int count = 0;
		foreach(UISprite sp in spritePool){
			if(sp.gameObject.activeSelf) {
				// Each active sprite adds its width less the overlap; depth rises per sprite only
				// when sprites overlap, so later ones draw above earlier ones.
				width += sp.width - superimpose;
				sp.depth = depth + count;
				if(superimpose > 0.0f) {
					++count;
				}
			}
		}
		// Adding back one overlap means three 20-wide sprites with superimpose 4 give 3×16 + 4 =
		// 52, which is 60 minus two overlaps.
		if(width > 0.0f) width += superimpose;
		
		float originX = 0.0f;
		// The horizontal part of align sets where the row starts: centred rows at -width/2, left
		// rows at 0 and right rows at -width; the vertical part only chooses the pivot below.
		switch(align) {
		case Align.MiddleCenter:
		case Align.TopCenter:
		case Align.BottomCenter:
			originX = -width / 2.0f;
			break;
		case Align.MiddleLeft:
		case Align.TopLeft:
		case Align.BottomLeft:
			originX = 0.0f;
			break;
		case Align.MiddleRight:
		case Align.TopRight:
		case Align.BottomRight:
			originX = -width;
			break;
		}
		
		UIWidget.Pivot pivot = UIWidget.Pivot.Center;
		switch(align) {
		case Align.MiddleCenter:
		case Align.MiddleLeft:
		case Align.MiddleRight:
			pivot = UIWidget.Pivot.Center;
			break;
		case Align.TopCenter:
		case Align.TopLeft:
		case Align.TopRight:
			pivot = UIWidget.Pivot.Top;
			break;
		case Align.BottomCenter:
		case Align.BottomLeft:
		case Align.BottomRight:
			pivot = UIWidget.Pivot.Bottom;
			break;
		}
		
		foreach(UISprite sp in spritePool){
			if(sp.gameObject.activeSelf) {
				// Each sprite is placed half a step past the running origin, and the origin then
				// advances by one step of width minus overlap.
				sp.transform.localPosition = new Vector3(originX  + (sp.width - superimpose) / 2.0f,0.0f,0.0f);
				originX += sp.width - superimpose;
				// ピボットは UISpriteの中心ではなくラベルの配置で決まる
				sp.pivot = pivot;
			}
		}
		this.width = width;
	}

	private List<UISprite> spritePool = null;

	void PoolCheck()
	{
		if( activeAtlas == null) Debug.LogError("UICustomFontLabel NotSetup Atlas");

		// The pool is sized to the text length rather than to the characters found, so it holds at
		// least one sprite per drawable character. Growth uses the font's default sprite, and
		// shrinking destroys sprites from the end.
		if( text.Length > spritePool.Count) {
			for( int i = (text.Length - spritePool.Count); i > 0; i-- ) {
				spritePool.Add(NGUITools.AddSprite(gameObject, activeAtlas, customFont.defaultSpriteName));
			}
		}else if(text.Length < spritePool.Count) {
			for( int i = (spritePool.Count - text.Length); i > 0; i-- ) {
				UISprite sp = spritePool[spritePool.Count- 1];
				spritePool.Remove(sp);
				NGUITools.Destroy(sp.gameObject);
			}
		}
	}

	public enum Align
	{
		MiddleCenter = 0,
		MiddleLeft ,
		MiddleRight ,
		TopCenter ,
		TopLeft ,
		TopRight ,
		BottomCenter ,
		BottomLeft ,
		BottomRight ,
	};
}
