using UnityEngine;
using System.Collections.Generic;
using ScenarioEngine;

namespace Obnedor
{
	public class ColumnSelection : Selection
	{

		/// <summary>
		/// Seconds for the parent layer's alpha to go from 0 to 1 once every option is ready.
		/// </summary>
		protected const float FADE_IN_DURATION = 0.6f;	
		
		protected UILabel   uiLabel;
		protected UITexture uiTexture;
		protected BoxCollider collider;
		protected Layer parent;
		protected int maxSelection;
		protected int index;
		protected System.Action callback;
		
		[SerializeField]
		protected string textureTitleName;
		
		[SerializeField]
		protected int textureTitleX;
		
		[SerializeField]
		protected int textureTitleY;
		
		
		[SerializeField]
		protected string textureOkName;
		
		[SerializeField]
		protected int textureOkX;
		
		[SerializeField]
		protected int textureOkY;
		
		
		[SerializeField]
		protected string textureDefName;
		
		[SerializeField]
		protected string textureSelName;
		
		protected Texture textureDef;
		protected Texture textureSel;
		protected bool textureDefLoaded = false;
		protected bool textureSelLoaded = false;
		
		[SerializeField]
		protected Color textDefColor;
		
		[SerializeField]
		protected Color textSelColor;
		
		private bool _selected;
		/// <summary>
		/// The setter does nothing when the value is unchanged; otherwise it swaps texture and text
		/// colour and moves the label down 4 units while selected.
		/// </summary>
		public bool selected
		{
			get
			{
				return _selected;
			}
			set
			{
				if ( _selected != value )
				{	
					_selected = value;
					if (value)
					{
						uiTexture.mainTexture = textureSel;
						uiLabel.color = textSelColor;
						uiLabel.transform.localPosition = new Vector3( 0, -4, 0 );
					}
					else
					{
						uiTexture.mainTexture = textureDef;
						uiLabel.color = textDefColor;
						uiLabel.transform.localPosition = Vector3.zero;
					}
					// MakePixelPerfect resizes the widget to the newly assigned texture, and the
					// result is then scaled.
					uiTexture.MakePixelPerfect();
					ActorUtility.ScaleTexture (uiTexture);
				}
			}
		}

		/// <summary>
		/// Runs before OnStartSelection, so the texture already has the base width and height when
		/// Initialize reads them, and texture loading has already begun.
		/// </summary>
		protected virtual void Awake()
		{
			uiLabel   = GetComponentInChildren<UILabel>();
			uiTexture = GetComponentInChildren<UITexture>();	
			
			uiTexture.width  = (int)width;
			uiTexture.height = (int)height;
			
			collider  = GetComponent<BoxCollider>();
			LoadTexture();
		}
		
		public override void OnStartSelection(Layer parent, string text, System.Action callback, int maxSelection, int index)
		{
			// OnStartSelection runs once per option with its index. Only index 0 builds the title
			// and OK button, and only the last index starts the readiness poll.
			Initialize( parent, callback, maxSelection, index );
			SetText(text);
			if( index == 0) SetMode();
			if( index == maxSelection - 1 ) CheckTexture();
		}

		protected void Initialize( Layer parent, System.Action callback, int maxSelection, int index )
		{
			this.parent = parent;
			// Shifts the stored position by half the texture size, e.g. a 200×80 texture moves x
			// by +100 and y by −40.
			x += uiTexture.width / 2;
			y -= uiTexture.height / 2;
			// The click area matches the texture size and keeps its existing depth along z.
			collider.size = new Vector3(uiTexture.width, uiTexture.height, collider.size.z);
			this.callback = callback;
			this.maxSelection = maxSelection;
			this.index = index;
			
			// Draw depth comes from the parent layer's z; the label sits one above the texture so
			// it draws on top.
			uiTexture.depth = - (int)parent.z;
			uiLabel.depth = - (int)parent.z + 1;
		}

		protected void SetText(string text)
		{
			uiLabel.fontSize = Setting.text.size;
			uiLabel.trueTypeFont = Setting.text.dynamicFont;
			uiLabel.text = text;
			uiLabel.color = textDefColor;
		}
		
		protected void LoadTexture()
		{
			// The default texture is shown as soon as it arrives. The selected texture is only
			// stored until the selected setter uses it.
			ResourceManager.LoadTextureQueue( textureDefName, (Texture t)=>
		    {
                textureDef = t;
				textureDefLoaded = true;
				uiTexture.mainTexture = t;
				uiTexture.MakePixelPerfect();
				ActorUtility.ScaleTexture (uiTexture);
            });
			
			ResourceManager.LoadTextureQueue( textureSelName, (Texture t)=>
		    {
                textureSel = t;
				textureSelLoaded = true;
            });
		}
		
		/// <summary>
		/// Both flags start true so options other than index 0 never hold up the fade-in. SetMode
		/// clears them until the title and OK textures have loaded.
		/// </summary>
		protected bool isPreparingMode = true;
		protected bool isPreparingMode2 = true;
		
		protected void SetMode()
		{
			// まずコラムメニュー画面を隠す
			UIWidget widget = parent.gameObject.AddComponent<UIWidget>();
			// Every option is a child of this parent, so setting its alpha to 0 hides them all
			// until _CheckTexture starts the fade.
			widget.alpha = 0.0f;
			
			// カラム画面の日時テキストの設定
			isPreparingMode = false;
			ResourceManager.LoadTextureQueue( textureTitleName, (Texture t)=>
		    {
				UITexture title = NGUITools.AddWidget<UITexture>( parent.gameObject );
				title.mainTexture = t;
				// The title gets a fixed depth of 155, not one derived from the parent's z.
				title.depth       = 155;
				title.pivot       = UIWidget.Pivot.TopLeft;
				title.MakePixelPerfect();
				ActorUtility.ScaleTexture( title );

				// The Y setting is negated, so a positive textureTitleY moves the title down.
				title.gameObject.transform.localPosition =
					new Vector3( textureTitleX, -textureTitleY, 0.0f );
				
				isPreparingMode = true;
            });
			
			// カラムメニュー画面の決定ボタンの設定
			isPreparingMode2 = false;
			ResourceManager.LoadTextureQueue( textureOkName, (Texture t)=>
		    {
				UITexture ok = NGUITools.AddWidget<UITexture>( parent.gameObject );
				ok.name = "OK";
				ok.mainTexture = t;
				ok.depth       = - (int)parent.z;
				ok.MakePixelPerfect();
				ActorUtility.ScaleTexture( ok );

				ok.gameObject.transform.localPosition =
					new Vector3( textureOkX, -textureOkY, 0.0f );

				// The collider makes the OK button clickable. Its messages go to this option's
				// OnClickOk, so only the index 0 instance receives them.
				BoxCollider col = ok.gameObject.AddComponent<BoxCollider>();
				col.size = new Vector3(ok.width, ok.height, 1.0f);
				
				ok.gameObject.AddComponent<UIButtonScale>();
				
				UIButtonMessage msg = ok.gameObject.AddComponent<UIButtonMessage>();
				msg.target = gameObject;
				msg.functionName = "OnClickOk";
				
				isPreparingMode2 = true;
            });
		}

		protected void CheckTexture()
		{
			// Waits 0.1 s between checks. _CheckTexture calls this again until every option is
			// ready.
			Utility.Delay( 0.1f, ()=>
		    {
				_CheckTexture();
			}
			);
		}
		
		
		protected void _CheckTexture()
		{
			// すべての選択オブジェクトのテクスチャがロードされたらフェードインする
			List<ScenarioEngine.Layer> layers = parent.GetChildren();
			// Every child layer is expected to have a ColumnSelection. Polling continues, with no
			// limit, while any sibling still has a texture or a mode flag pending.
			foreach( Layer l in layers )
			{
			    ColumnSelection obj = l.GetComponent<ColumnSelection>();
				if( !obj.textureDefLoaded || !obj.textureSelLoaded || !obj.isPreparingMode || !obj.isPreparingMode2 )
				{
					CheckTexture();
					return;
				}
			}
			// Tweens the alpha of the parent's widget, which was set to 0 in SetMode, up to 1.
			TweenAlpha tween = UITweener.Begin<TweenAlpha>( parent.gameObject, FADE_IN_DURATION );
			tween.from = 0.0f;
			tween.to = 1.0f;
		}
		
		protected ColumnSelection GetFirst()
		{
			// Returns the component on child 0, which is the instance that built the title and OK
			// button.
			return parent.GetChild( 0 ).GetComponent<ColumnSelection>();
		}
		
		protected virtual void OnFadeIn()
		{
		}
		
		public override void OnEndSelection()
		{
		}
		
		/// <summary>
		/// Clears every sibling first, then selects this one, so at most one option is selected
		/// after a click.
		/// </summary>
		private void OnClickMessage()
		{
			// 選択されていないオブジェクトを非選択状態にする
			ColumnSelection[] col = parent.gameObject.GetComponentsInChildren<ColumnSelection>();
			for (int i=0;i<col.Length;++i)
			{
				if (col[i] != this)
				{
					col[i].selected = false;
				}
			}
			//更新
			selected = true;
		}
		
		/// <summary>
		/// Runs the callback of every selected option. After OnClickMessage that is at most one; if
		/// nothing was clicked, no callback runs.
		/// </summary>
		private void OnClickOk()
		{
			ColumnSelection[] col = parent.gameObject.GetComponentsInChildren<ColumnSelection>();
			for (int i=0;i<col.Length;++i)
			{
				if (col[i].selected)
				{
					col[i].callback();
				}
			}	
		}
		
	}
}
