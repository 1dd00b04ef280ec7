using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// UIButtonActivate2
	/// </summary>
	[AddComponentMenu("Obnedor/UIButton Activate2")]
	public class UIButtonActivate2 : MonoBehaviour
	{
		public GameObject[] target;
		/// <summary>
		/// Whether the target's state will be set to active or inactive.
		/// </summary>
		
		public bool state = true;

		/// <summary>
		/// Every target gets the same state; an empty array does nothing.
		/// </summary>
		void OnClick () {
			foreach(GameObject go in target){
				NGUITools.SetActive(go, state);
			}
		}
		
	}
}
