/*
 * Each frame this switches between two objects by the pocket wing count. At or above Limitter,
 * Enabled is shown and Disabled hidden; below it, the reverse.
 */
using UnityEngine;

namespace Obnedor
{
	public class WingCounter : MonoBehaviour
	{
		[SerializeField]
		private GameObject Disabled;
		[SerializeField]
		private GameObject Enabled;

		[SerializeField]
		private int Limitter;

		private SceneBase sceneBase;
		private CommonManager commonManager;
		private DataManager	dataManager;

		private void Awake()
		{
			dataManager = DataManager.GetDataManager();
		}
		
		private void Start()
		{
		}
		
		private void Update()
		{
			// Equal counts pass: with Limitter 3, a WingNum of 3 shows Enabled and 2 shows
			// Disabled.
			if(dataManager.limiterItems.WingNum >= Limitter)
			{
				Disabled.SetActive(false);
				Enabled.SetActive(true);
			}
			else
			{
				Disabled.SetActive(true);
				Enabled.SetActive(false);
			}
		}
	}
}
