/*
 * Turns pick gestures reported by the UIDragPickPanelContents on the same object into a drag of
 * this object. On pick start it moves under DragPickDropRoot.root and then follows each picking
 * delta. On drop it reports which named collider it landed on and destroys itself. Each step runs
 * only while enableOperation is set and raises its matching event first.
 */
using UnityEngine;
using System;

namespace Obnedor
{
	public class DragPickDropItem : MonoBehaviour
	{
		public event Action<GameObject> onStartDrag;
		public event Action<GameObject> onDragging;
		public event Action<GameObject> onDrop;

		public bool enableOperation;

		public string[] dropColliderName;
		public GameObject messageTargetWhenDropped;

		public string messageWhenDropped = string.Empty;

		void Awake() {
			// Requires a UIDragPickPanelContents on this same object.
			var c = gameObject.GetComponent<UIDragPickPanelContents>();
			c.onPickStart += StartDrag;
			c.onPicking += Dragging;
			c.onPickDrop += Drop;
		}

		void StartDrag(UIDragPickPanelContents _dppc) {
			if (enableOperation) {
				if (this.onStartDrag != null) this.onStartDrag (gameObject);
		
				transform.parent = DragPickDropRoot.root;
				var pos = transform.localPosition;
				pos.z = 0;
				transform.localPosition = pos;

				// Deactivating and reactivating re-runs the enable callbacks of this object's
				// components under the new parent.
				this.gameObject.SetActive (false);
				this.gameObject.SetActive (true);
					
			} // if(enableOperation) end
		}
		void Dragging(UIDragPickPanelContents _dppc) {
			if(enableOperation) {
				if (this.onDragging != null) this.onDragging (gameObject);
				transform.localPosition += (Vector3)_dppc.pickingDelta;
			}
		}
		void Drop(UIDragPickPanelContents _dppc) {
			if (enableOperation){
				if (this.onDrop != null) this.onDrop (gameObject);

				int i = getLastHitColliderIndex();
				if( i >= 0 ){
					if (messageTargetWhenDropped != null && messageWhenDropped != string.Empty){
						messageTargetWhenDropped.SendMessage(messageWhenDropped, i, SendMessageOptions.DontRequireReceiver);
					}
				}
				Destroy(gameObject);
			}
		}
		
		/// <summary>
		/// Returns the first index whose name matches the collider under the last UI hit; for
		/// example, {"Trash","Box"} hitting Box gives 1. Returns -1 when nothing matches or nothing
		/// was hit.
		/// </summary>
		public int getLastHitColliderIndex(){
			int i;
			var lastCollider = UICamera.lastHit.collider;
			for(i = 0; i < dropColliderName.Length; i++){
				if(lastCollider != null && lastCollider.name == dropColliderName[i]){
					return i;
				}
			}
			return -1;
		}

	}
}
