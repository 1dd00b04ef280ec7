/*
 * Publishes its transform as the static drag root, along with the nearest UIPanel found by walking
 * up from itself.
 */
using UnityEngine;

namespace Obnedor
{
	public class DragPickDropRoot : MonoBehaviour {
		public static UIPanel rootPanel;
		public static Transform root;
		void Awake() {
			var t = gameObject.transform;
			root = gameObject.transform;

			for (; t != null; t = t.parent)
			{
				rootPanel = t.gameObject.GetComponent<UIPanel>();
				if (rootPanel != null) break;
			}
		}
	}
}
