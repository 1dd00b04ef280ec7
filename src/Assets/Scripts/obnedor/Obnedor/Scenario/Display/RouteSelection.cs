/*
 * A selection variant that shows a single RouteSelect prefab instead of one widget per option. The
 * option at index 0 hides the parent and creates the prefab with itself as the configuration. The
 * last option polls every 0.1 s until every sibling reports ready, then fades the parent in.
 * OnClickOk finds the sibling whose index matches the chosen route and runs its callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ScenarioEngine;

namespace Obnedor
{
	public class RouteSelection : Selection
	{		
		protected const float FADE_IN_DURATION = 0.6f;	
		
		/// <summary>
		/// The path of the Resources prefab that SetMode creates under the parent.
		/// </summary>
		const string prefabPath = "Prefabs/Display/RouteSelect";
		
		protected Layer parent;
		protected int maxSelection;
		protected int index;
		protected System.Action callback;
		
		/// <summary>
		/// These sprite names are read by RouteSelect.init and its button handlers. image0 is the
		/// select overlay, and image1 and image2 are the route images.
		/// </summary>
		public string image0;
		public string image1;
		public string image2;
		
		public string imageButton1;
		public string imageButton2;
		
		/// <summary>
		/// No method here sets this to false, so every sibling is ready when _CheckTexture first
		/// runs.
		/// </summary>
		protected bool isPreparingMode = true;

		protected virtual void Awake()
		{
		}
		
		public override void OnStartSelection(Layer parent, string text, System.Action callback, int maxSelection, int index)
		{
			Initialize( parent, callback, maxSelection, index );

			if( index == 0) SetMode();
			if( index == maxSelection - 1 ) CheckTexture();
		}

		protected void Initialize( Layer parent, System.Action callback, int maxSelection, int index )
		{
			this.parent = parent;
			this.callback = callback;
			this.maxSelection = maxSelection;
			this.index = index;
		}
		
		protected void SetMode()
		{
			// まずコラムメニュー画面を隠す
			UIWidget widget = parent.gameObject.AddComponent<UIWidget>();
			widget.alpha = 0.0f;
			
			RouteSelect obj = ObnedorTools.CreateFromResourcePrefabInParent<RouteSelect>( prefabPath, parent.gameObject );
			// Passes this index 0 instance as the configuration, so every OK press comes here.
			// Depth is the negative of the parent's z.
			obj.init( this, -(int)parent.z );
		}

		protected void CheckTexture()
		{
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
			foreach( Layer l in layers )
			{
			    RouteSelection obj = l.GetComponent<RouteSelection>();
				// Polling waits, with no limit, while any sibling is not ready. Each child layer
				// is expected to have a RouteSelection.
				if( !obj.isPreparingMode )
				{
					CheckTexture();
					return;
				}
			}
			TweenAlpha tween = UITweener.Begin<TweenAlpha>( parent.gameObject, FADE_IN_DURATION );
			tween.from = 0.0f;
			tween.to = 1.0f;
		}
		
		public override void OnEndSelection()
		{
		}
		
		public void OnClickOk( int index )
		{
			// Searches all sibling options for the matching index and runs only the first match.
			// If none matches, no callback runs.
			RouteSelection[] sel = parent.gameObject.GetComponentsInChildren<RouteSelection>();
			for (int i=0;i<sel.Length;++i)
			{
				if ( sel[i].index == index )
				{
					sel[i].callback();
					break;
				}
			}	
		}
	}
}
