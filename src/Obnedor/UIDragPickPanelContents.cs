/*
 * Sits on an item inside a UIScrollView and sorts each touch gesture into one of two kinds. A
 * scroll is forwarded to that scroll view. A pick of the item in pickDirection is announced
 * through the pick events that DragPickDropItem consumes. The first three drag moves after a press
 * decide which kind it is, and a pick lasts until release. Drag deltas are divided by
 * AutoStrecher's display rate before being reported.
 */
using UnityEngine;
using System;

namespace Obnedor
{
	public class UIDragPickPanelContents : MonoBehaviour
	{
		public event Action<UIDragPickPanelContents> onPickStart;
		public event Action<UIDragPickPanelContents> onPicking;
		public event Action<UIDragPickPanelContents> onPickDrop;
		public event Action<UIDragPickPanelContents> onPickScroll;

		/// <summary>
		/// ドラッグされるパネル
		/// NOTE: 同じパネル(GameObject)にアタッチしていることが前提です。
		/// </summary>
		public UIScrollView draggablePanel;
		public DragPickDirection pickDirection = DragPickDirection.NONE;
		/// <summary>
		/// Picking Scroll delta
		/// </summary>
		/// <value>The picking scroll delta.</value>
		public float scrollingDelta { get; private set; }

		/// <summary>
		/// Picking drag delta
		/// </summary>
		/// <value>The picking drag delta. </value>
		public Vector2 pickingDelta { get; private set; }

		bool isPicking = false;
		int draggingCount = 0;

		[HideInInspector][SerializeField] UIPanel panel;

		/// <summary>
		/// A panel set in the serialized field supplies the scroll view, found or added on it, and
		/// is then cleared so this runs only once.
		/// </summary>
		void Awake(){
			if (panel != null)
			{
				if( draggablePanel == null){
					draggablePanel = panel.GetComponent<UIScrollView>();
					if ( draggablePanel == null){
						draggablePanel = panel.gameObject.AddComponent<UIScrollView>();
					}
				}
				panel = null;
				isPicking = false;
				pickingDelta = Vector2.zero;
			}
		}
		void Start(){
			if ( draggablePanel == null) {
				draggablePanel = NGUITools.FindInParents<UIScrollView>( gameObject );
			}
		}

		void OnPress (bool pressed)
		{
			// Every press or release restarts the three-move detection window.
			draggingCount = 0;
			if ( isPicking && pickDirection != DragPickDirection.NONE) {
				// Releasing during a pick ends it and raises onPickDrop instead of reaching the
				// scroll view.
				if( pressed == false) {
					isPicking = false;
					if(this.onPickDrop != null) this.onPickDrop.Invoke(this);
				}
			} else {
				if(enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
					draggablePanel.Press(pressed);
			}
		}

		void OnDrag (Vector2 delta){
			// For example, Screen.height 1920 on a tall screen gives a rate of 1920/1136 ≈ 1.69,
			// so a 10-pixel move is reported as about 5.9.
			delta /= AutoStrecher.GetEnlargeDisplayRate();
			pickingDelta = delta;
			if ( isPicking && pickDirection != DragPickDirection.NONE) {
				if(this.onPicking != null) this.onPicking.Invoke(this);
			} else {
				
				// NOTE: ここで判定しようとしているのは最初の移動。
				// ドラッグがスクロールかピックか判定すると、最初は誤検出しがちなので3回目移動があるまで様子を見る。
				if ( draggingCount < 3 ) {
					
					switch ( pickDirection ) {
						case DragPickDirection.VERTICAL:
						// For example, delta (5, 10) picks vertically because 3.5 < 10; NONE never
						// picks.
						if (Math.Abs (delta.x) * 0.7f < Math.Abs (delta.y)) {isPicking = true;}
							break;
						case DragPickDirection.HORIZON:
						if (Math.Abs (delta.x) > Math.Abs (delta.y) * 0.7f) {isPicking = true;}
							break;
						default:
							isPicking = false;
							 break;
					}
					draggingCount ++;
				}
				
				if(isPicking) {
					// On the move where picking is detected, listeners get onPickStart and the
					// scroll view is released so it stops following.
					if(this.onPickStart != null) this.onPickStart.Invoke(this);					
					if(enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Press(false);
				} else {
					pickingDelta = Vector2.zero;
					if(enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Drag();
				} 
			}
		}

		/// <summary>
		/// Use this Method for Scroll
		/// </summary>
		/// <param name="delta">Delta.</param>
		void OnScroll (float delta)
		{
			if ( isPicking && pickDirection != DragPickDirection.NONE) {
				scrollingDelta = delta;
				if(this.onPickScroll != null) this.onPickScroll.Invoke(this);
			} else {
				scrollingDelta = 0;
				if(enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
					draggablePanel.Scroll(delta);
			}
		}
	}
}
