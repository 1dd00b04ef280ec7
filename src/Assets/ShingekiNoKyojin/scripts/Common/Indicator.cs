/*
 * Keeps at most one loading indicator, held in the static instance, under the popup root. Show
 * creates it with the looping prefab on first use, and every call resets the shared static timer.
 * Update adds frame time and, once the timer passes the timeout, opens a single popup whose right
 * button quits the application. Stop destroys the object, and OnDestroy stops the device activity
 * indicator and clears instance so the next Show builds a new one.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor{

	public class Indicator : MonoBehaviour
	{
		const float TimeOutDefaultInterval = 30.0f;
		static float ShowInterval;					//	カウンター	
		static float TimeOutInterval;				//	タイムアウト時間	
		static bool bTimeOutPopup = false;				//	タイムアウト中のフラグ

		static System.Action timeoutAction;
		
		private System.Collections.IEnumerator Start()
		{
			yield return new WaitForSeconds(0);
		}

		//--------------------------------------------
		//タイムアウトを利用したい場合はこちら
		//--------------------------------------------
		public static void Show(float timeoutInterval = TimeOutDefaultInterval)
		{
			if (instance == null)
			{
				Indicator onInstance = ObnedorTools.CreateGameobjectWithComponent<Indicator>();
				onInstance.transform.parent = CommonManager.GetInstance().popupRoot.transform;
				instance = onInstance;
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("prefabs/Popup/IndicatorLoop", instance.gameObject);
				instance.transform.localScale = Vector3.one;
				go.transform.localScale = Vector3.one;
			}
			// Android Device Log出力
			DeviceConsole.Log ("-OZ-:Indicator.Show");
		
			//カウンター初期化
			ShowInterval  = 0;
			TimeOutInterval = timeoutInterval;
			bTimeOutPopup = false;
		}

		void Update()
		{
			ShowInterval+=Time.deltaTime;
			//Show開始タイムからTimeOutInterval秒後
			if(ShowInterval>TimeOutInterval)
			{
				// bTimeOutPopup keeps a new popup from opening every frame after the timeout; only
				// Show clears it.
				if(bTimeOutPopup==false)
				{
					bTimeOutPopup=true;

					TwoButtonPopup popup = TwoButtonPopup.Create();
					popup.SetTexts("錯誤", "讓您久等十分抱歉。\n\n因無法進行處理，\n將終止應用。\n\n請再次起動應用。");
					popup.SetButtonRight("是的", delegate
					{
						Application.Quit();
					});
				}
			}
		}

		private void OnDestroy()
		{
			Handheld.StopActivityIndicator();
			instance = null;
		}
		
		public static void Stop()
		{
			if (instance != null)
			{
				NGUITools.Destroy(instance.gameObject);
			}
		}
		
		public static bool isShow()
		{	
			bool flg=false;
			if (instance != null)
			{	
				flg=true;
			}
			return flg;
		}
		
		static Indicator instance = null;

	}
}
