using UnityEngine;

public class PUSpawner : MonoBehaviour {

    public GameObject Pup;
    public GameObject spawnPoint;
    public bool spawnPup;

	void Start () {
	
	}

    void Update()
    {
        // Sets the flag every frame of a break, so one ticket spawns per frame while midWave
        // holds.
        if (GameManager.GM.midWave)
        {
            spawnPup = true;
        }

        if (spawnPup)
        {
            Instantiate(Pup, spawnPoint.transform.position, Quaternion.identity);
            spawnPup = false;
        }

    }
}
