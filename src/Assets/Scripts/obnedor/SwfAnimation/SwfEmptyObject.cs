using UnityEngine;

/// <summary>
/// Holds only a Label string.
/// </summary>
public class SwfEmptyObject : MonoBehaviour {
	// testing mono behaviour class

	public string Label;

}
