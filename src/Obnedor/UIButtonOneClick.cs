using UnityEngine;

public class UIButtonOneClickOnly : MonoBehaviour {
	void OnClick () {
		gameObject.collider.enabled = false;
	}
}
