/*
 * Clears the beingShot flag when this object hits anything tagged ground.
 */
using UnityEngine;

public class pickMeUp : MonoBehaviour {

	public bool beingShot;

	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnCollisionEnter(Collision other){
		if (other.gameObject.tag == "ground") {
			beingShot = false;
		}
	}
}
