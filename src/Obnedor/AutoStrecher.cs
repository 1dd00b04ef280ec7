/*
 * Computes a cached screen aspect (height over width, never below 1.5) and passes it on Awake to
 * every StrechObject under this object, so each can interpolate its layout between the 960×640 and
 * 1136×640 portrait shapes. Static helpers also report whether the screen is at least 1136:640
 * tall and how much the screen height is scaled from that reference.
 */
using UnityEngine;
namespace Obnedor{
	public class AutoStrecher : MonoBehaviour {
		public const float	AspectRate_W2H3				= (float)960/(float)640;
		public const float	AspectRate_W9H16			= (float)1136/(float)640;
		public const int	IPHONE4_DISPLAY_WIDTH		= 640;
		public const int	IPHONE4_DISPLAY_HEIGHT		= 960;
		public const int	IPHONE5_DISPLAY_WIDTH		= 640;
		public const int	IPHONE5_DISPLAY_HEIGHT		= 1136;
		//=================================================================
		static float aspectRate								= 0;

		void Awake () {
			StrechAllChildren();
		}


		// スタート
		void Start () {
		}
	
		// 更新
		void Update () {
		}
		
		//-------------------------
		public void StrechAllChildren(){
			StrechObject[] list=gameObject.transform.GetComponentsInChildren<StrechObject>();
			
			GetAspectRate();
			
			foreach(StrechObject strechObject in list){
				strechObject.StrechPosScale(aspectRate);
			}
		}
		
		public static float GetAspectRate(){
			// The aspect is computed once per run and kept in the static field; for example,
			// 1080×1920 gives 1.777…, which passes the 1.775 check in isOverIPHONE5.
			if(aspectRate<=0){
				aspectRate=(float)Screen.height/(float)Screen.width;
				
				if(aspectRate<AspectRate_W2H3)		aspectRate=AspectRate_W2H3;
			}
			return aspectRate;
		}

		public static bool isOverIPHONE5(){
			if(GetAspectRate()>=AspectRate_W9H16)			return true;
			else											return false;
		}
		public static float GetEnlargeDisplayRate(){
			if(isOverIPHONE5()){
				return (float)Screen.height/(float)IPHONE5_DISPLAY_HEIGHT;
			}else{
				return (float)Screen.height/(float)IPHONE4_DISPLAY_HEIGHT;
			}
		}
		//-------------------------
	}
	
}
