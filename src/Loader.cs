using UnityEngine;

public class Loader : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Loads InterrogationRoom at once; the scene must be in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("InterrogationRoom");
	}
}
