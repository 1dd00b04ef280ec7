using UnityEngine;

public class launch : MonoBehaviour {
    // Initialize this
	void Start () {
        // Runs once, on the first frame this component is enabled.
        Partytrack.start(1, "sample");
	}

	// Update is called once per frame
	void Update () {
	}
}
