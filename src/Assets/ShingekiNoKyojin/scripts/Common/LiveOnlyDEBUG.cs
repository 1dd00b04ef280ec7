using UnityEngine;

public class LiveOnlyDEBUG : MonoBehaviour {

	// Use this for initialization
	void Awake () {
#if !LiveRelease
		Destroy(gameObject);
#endif
	}
	
	void Start () {

	}
	void Update () {
	
	}
}
