/*
 * Runs the prompt for spending crystals when the player needs them to continue. On Start it picks
 * a popup prefab by whether the player has enough crystals, spawns it under the common popup root
 * and passes this object to it. The popup then calls back into the public handlers after it
 * closes. A successful spend fires the flag callback, then the restart callback, then destroys
 * this object. Both callbacks must be set through the setters before the player confirms, or they
 * are silently skipped.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class UseCrystalOperation : MonoBehaviour
	{
		private SceneBase sceneBase;
		private CommonManager commonManager;
		private DataManager	dataManager;
		
		private System.Action flagCallback;
		private System.Action restartCallback;
		
		private ShopObject shopObject;

		/// <summary>
		/// Crystal cost of this operation; it sets the branch in Start and the amount passed to
		/// UseCrystalMission.
		/// </summary>
		public	int			need;

		private void Awake()
		{
			dataManager = DataManager.GetDataManager();
		}

		private IEnumerator Start()
		{
			sceneBase = ObnedorTools.FindObject<SceneBase>();
			commonManager = CommonManager.GetInstance();
			
			// A count equal to need is enough: with need 3, a CrystalNum of 3 gets the use popup
			// and 2 gets the NoCrystalPopup prefab.
			if (dataManager.limiterItems.CrystalNum >= need)
			{
				yield return new WaitForSeconds(0.5f);

				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/UseCrystalPopup", commonManager.popupRoot);
				UseCrystalPopup UCP = go.GetComponent<UseCrystalPopup>();
				UCP.InitParameter(this);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);

				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/NoCrystalPopup", commonManager.popupRoot);
				UseCrystalPopup UCP = go.GetComponent<UseCrystalPopup>();
				UCP.InitParameter(this);
			}
		}
		
		private void Update()
		{
		}


		public void SetRestartCallBack(System.Action callback)
		{
			restartCallback = callback;
		}
		
		public void SetFlagCallback(System.Action callback)
		{
			flagCallback = callback;
		}

		private void DoRestartCallback()
		{
			if(restartCallback == null){
				return;
			}
			restartCallback();
		}

		private void DoFlagCallback()
		{
			if(flagCallback == null){
				return;
			}
			flagCallback();
		}

		/// <summary>
		/// The GameObject parameter is unused but lets this method be added to
		/// UIWindow.onCloseFinish.
		/// </summary>
		public void YesUseCrystal(GameObject obj)
		{
			// If the spend is refused, the scene jumps to Splash with no fade and neither callback
			// runs.
			if(dataManager.UseCrystalMission(need) == false)
			{
				sceneBase.SceneChange("Splash", FadeType.Now_Now);
				return;
			}

			// The flag callback runs before the restart callback, so any state it sets is already
			// in place when play restarts.
			DoFlagCallback();
			CompleteUseCrystal();
		}

		public void toShop(GameObject obj)
		{
			sceneBase.SceneChange("Shop", FadeType.Normal);
		}

		public void NoUseCrystal(GameObject obj)
		{
			// A Windows player build returns to DataLoad; every other platform goes to TopMenu.
			if(Application.platform == RuntimePlatform.WindowsPlayer)
			{
				sceneBase.SceneChange("DataLoad", FadeType.Normal);
			}
			else
			{
				sceneBase.SceneChange("TopMenu", FadeType.Normal);
			}
		}
		
		public void CompleteUseCrystal()
		{
			StartCoroutine( CompleteUseCrystal_co() );
		}

		private IEnumerator CompleteUseCrystal_co()
		{
			//次のシーンに処理を遷移
			DoRestartCallback();
			
			//自分を消す
			Destroy(gameObject);
			
			yield return null;
		}

		public void GotoShop()
		{
			sceneBase.SceneChange("Shop", FadeType.Normal);
		}

		public void GotoTitle()
		{
			GotoMenu();
		}

		public void GotoMenu()
		{
			sceneBase.SceneChange("TopMenu", FadeType.Normal);
		}
	}
}
