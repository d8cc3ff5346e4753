using UnityEngine;
using UnityEngine.SceneManagement;

public class InstructScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Space skips straight to the game scene, index 2.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            //continue button
            SceneManager.LoadScene(2);
        }

	}
}
