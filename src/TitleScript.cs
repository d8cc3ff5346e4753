using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        //dev controls
        if (Input.GetKeyDown(KeyCode.I))
        {
            SceneManager.LoadScene(1);
        }


        if (Input.GetKeyDown(KeyCode.Space))
        {
            //continue button
            if(PlayerPrefs.GetInt("firstTime") == 0)
            {
                SceneManager.LoadScene(1);
                PlayerPrefs.SetInt("firstTime", 1);
                return;
            }
            SceneManager.LoadScene(2);
        }
	}
}
