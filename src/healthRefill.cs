using UnityEngine;

public class healthRefill : MonoBehaviour {

	public float timer;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The timer is in seconds. A value of 0 or less removes the pickup on its first frame.
		timer -= Time.deltaTime;
		if (timer <= 0f) {
			Destroy (gameObject);
		}
	}
}
