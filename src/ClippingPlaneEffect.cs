using UnityEngine;

public class ClippingPlaneEffect : MonoBehaviour {

    /// <summary>
    /// Start sets the near plane to this, so the first frames show nothing nearer than 100 before
    /// the reveal begins.
    /// </summary>
    private float planeDist = 100f;
    public float zoomSpeed;

	// Use this for initialization
	void Start () {
        GetComponent<Camera>().nearClipPlane = planeDist;
	}
	
	// Update is called once per frame
	void Update () {
        // Pulls the near plane in at zoomSpeed units per second and stops at 0.3; with zoomSpeed
        // 50 the reveal takes about two seconds.
        planeDist = Mathf.MoveTowards(planeDist, 0.3f, Time.deltaTime * zoomSpeed);
        GetComponent<Camera>().nearClipPlane = planeDist; 
	}
}
