/*
 * Moves, scales and resizes the clip of its object vertically in proportion to the screen aspect
 * given by AutoStrecher. The initial y position, y scale and clip range are captured once. Each
 * call interpolates between those values and the initial-plus-addition values, so repeated calls
 * do not accumulate.
 */
using UnityEngine;
namespace Obnedor{
	public class StrechObject : MonoBehaviour {
		public float			addHeightPosAtIPHONE5;
		public float			addHeightScaleAtIPHONE5;
		public float			addHeightPanelSizeAtIPHONE5;
		//-----------------
		float					heightPos;
		float					heightScale;
		float					heightPanelSize;
		
		bool					isInit;
		float					initHeightPos;
		float					initHeightScale;
		float					initHeightPanelRangeY;
		float					initHeightPanelRangeW;
		
		UIPanel					panel;
		
		void Awake () {
			GetInitParameter();
		}


		// スタート
		void Start () {
		}
	
		// 更新
		void Update () {
	
		}
		//------------------------------------
		void GetInitParameter() {
			// StrechPosScale also calls this, since a parent AutoStrecher's Awake can run before
			// this Awake.
			if(!isInit){
				initHeightPos=gameObject.transform.localPosition.y;
				heightPos=initHeightPos+addHeightPosAtIPHONE5;
				
				initHeightScale=gameObject.transform.localScale.y;
				heightScale=initHeightScale+addHeightScaleAtIPHONE5;
			
				panel = gameObject.GetComponent<UIPanel>();
				
				if(panel!=null){
					if(panel.clipping!=UIDrawCall.Clipping.None){
						initHeightPanelRangeY = panel.clipRange.y;
						initHeightPanelRangeW = panel.clipRange.w;
						heightPanelSize = initHeightPanelRangeW+addHeightPanelSizeAtIPHONE5;
					}
					else{
						// Panels without clipping are dropped, so only the transform is stretched.
						panel = null;
					}
				}
				
				isInit=true;
			}
		}
		
		public void StrechPosScale(float aspect){
			GetInitParameter();
			
			Vector3	tempVector3;
			
			// The rate is 0 at aspect 1.5, 1 at 1.775 and linear between; for example, 1.6375
			// gives 0.5 and half of each addition. Taller screens give more than 1.
			float rate = (aspect-AutoStrecher.AspectRate_W2H3)/(AutoStrecher.AspectRate_W9H16-AutoStrecher.AspectRate_W2H3);
			
			tempVector3=gameObject.transform.localPosition;
			float height = (heightPos-initHeightPos)*rate+initHeightPos;
			gameObject.transform.localPosition=new Vector3(tempVector3.x, height , tempVector3.z);
			
			tempVector3=gameObject.transform.localScale;
			height = (heightScale-initHeightScale)*rate+initHeightScale;
			gameObject.transform.localScale=new Vector3(tempVector3.x, height , tempVector3.z);
			
			if(panel!=null){
				// The clip grows by the extra height while its centre drops by half of it, so the
				// top edge stays in place.
				height=(heightPanelSize-initHeightPanelRangeW)*rate;
				panel.clipRange = new Vector4(panel.clipRange.x, initHeightPanelRangeY-height/2, panel.clipRange.z , initHeightPanelRangeW+height );
			}
		}
		//------------------------------------
	}
}
