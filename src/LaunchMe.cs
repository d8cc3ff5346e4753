using UnityEngine;

public class LaunchMe : MonoBehaviour {

    Rigidbody rb;
    public float launchForce;
    public GameObject launcher;

	// Use this for initialization
	void Awake () {
        launcher = GameObject.Find("BallRefillFountain");
        rb = GetComponent<Rigidbody>();
        // Applied once in Awake, so every refill ball leaves along BallRefillFountain's forward;
        // that object must exist.
        rb.AddForce(launcher.transform.forward * launchForce);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
