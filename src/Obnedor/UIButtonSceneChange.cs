/*
 * Requests a change to SceneName through the inherited SceneChange with FadeType.Now_Now when the
 * chosen pointer trigger occurs. It does nothing while disabled or when no name is set.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// UIButtonSceneChange
	/// </summary>
	[AddComponentMenu("NGUIExtends/UIButtonSceneChange")]
	public class UIButtonSceneChange : SceneBase
	{
		public string SceneName;
		
		/// <summary>
		/// Define when the message should be sent.
		/// </summary>

		public enum Trigger
		{
			OnClick,
			OnMouseOver,
			OnMouseOut,
			OnPress,
			OnRelease,
			OnDoubleClick,
		}
		
		public Trigger trigger = Trigger.OnClick;
		
		public bool includeChildren = false;
		bool mStarted = false;
		bool mHighlighted = false;
		
		void Start(){
			mStarted = true;
		}
		
		/// <summary>
		/// On re-enable, the hover state is replayed if the object was highlighted, so OnMouseOver
		/// or OnMouseOut can fire again at that point.
		/// </summary>
		void OnEnable(){
			if (mStarted && mHighlighted){
				OnHover(UICamera.IsHighlighted(gameObject));
			}
		}
		
		void OnHover(bool isOver){
			if (enabled){
				if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)){
					Change();
				}
				// This is recorded only while enabled, and OnEnable relies on it.
				mHighlighted = isOver;
			}
		}
		void OnPress(bool isPressed){
			if (enabled){
				if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)){
					Change();
				}
			}
		}
	
		void OnClick(){
			if (enabled && trigger == Trigger.OnClick){
				Change();
			}
		}
		void OnDoubleClick(){
			if (enabled && trigger == Trigger.OnDoubleClick){
				Change();
			}
		}
		
		void Change(){
			if (string.IsNullOrEmpty(SceneName)) return;
			
			SceneChange(SceneName, FadeType.Now_Now);
		}

	}
}
