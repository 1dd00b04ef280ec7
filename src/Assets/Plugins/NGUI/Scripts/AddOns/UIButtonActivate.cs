using UnityEngine;

/// <summary>
/// Attaching this script to a button will activate the specified target object when the button gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		if (target != null)
		{
			// Sets the target to state on every click; repeated clicks do not toggle it.
			NGUITools.SetActive(target, state);
		}
	}
}
