using UnityEngine;

public class waveKattaManager : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Kept alive across scene loads, so it survives switches between lobby and race scenes.
        DontDestroyOnLoad(gameObject);
	}
}
