/*
 * Keeps the fade overlay root alive across scene loads and turns off touch and mouse input on its
 * child UICamera.
 */
using UnityEngine;

public class FadeInOutUIRoot : MonoBehaviour {
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}

    /// <summary>
    /// CommonManager calls this right after creation, and Start calls it again.
    /// </summary>
    public void Setup() {
        UICamera camera = GetComponentInChildren<UICamera>();
        camera.useTouch = false;
        camera.useMouse = false;
    }

    void Start() {
        Setup();
    }
}
