/*
 * Rocks the object on all three axes together around -90 degrees, by sin(time / period) * angle.
 */
using UnityEngine;

public class SwayToSpray : MonoBehaviour {

    public float angle;
    public float period;
    private float time;

	void Start () {
	
	}

    void Update()
    {
        time += Time.deltaTime;
        float scale = Mathf.Sin(time / period);

        transform.localRotation = Quaternion.Euler(new Vector3(scale*angle - 90, scale*angle - 90, scale*angle - 90));

    }
}
