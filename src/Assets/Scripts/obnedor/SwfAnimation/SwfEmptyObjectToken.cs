using UnityEngine;

/// <summary>
/// Declares no members.
/// </summary>
public class SwfEmptyObjectToken : ScriptableObject {
	// testing scriptable object class
}
