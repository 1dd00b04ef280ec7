using UnityEngine;

namespace Obnedor {
/// <summary>
/// NGUI button → nextScene.
/// </summary>
[AddComponentMenu("NGUI/NGUIExtends/Button NextScene")]
public class NGUINextSceneButton : MonoBehaviour {

	[SceneName]			// using attribute class
	public string nextSceneName;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Disabling the collider blocks a second click from starting another load. A null or empty
	/// name does nothing.
	/// </summary>
	void OnClick() {
		if(!string.IsNullOrEmpty(nextSceneName)) {
			collider.enabled = false;
			SceneLoader.Create(nextSceneName, SceneLoader.LoadType.Change);
		}
	}
}
}
