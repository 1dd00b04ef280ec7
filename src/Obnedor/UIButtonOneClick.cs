/*
 * Disables this object's collider on click, blocking further clicks on it.
 */
using UnityEngine;

public class UIButtonOneClick : MonoBehaviour {
	void OnClick () {
		gameObject.collider.enabled = false;
	}
}
