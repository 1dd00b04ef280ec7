using UnityEngine;
using Obnedor;

namespace Obnedor
{
	public class NetConnectErrorPopup : MonoBehaviour {
		private GameObject RootGO;
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		/// <summary>
		/// Requires InitParam first, and the target must handle OnPopupOK.
		/// </summary>
		public void OnOK(){
			RootGO.SendMessage("OnPopupOK");
		}

		public void InitParam(GameObject sp)	{
			RootGO = sp;
		}
	}
}
