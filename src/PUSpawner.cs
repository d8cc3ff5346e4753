using UnityEngine;

public class PUSpawner : MonoBehaviour {

    public GameObject Pup;
    public GameObject spawnPoint;
    public bool spawnPup;
    private bool wasMidWave;

	void Start () {
	
	}

    void Update()
    {
        // Sets the flag only in the frame a break begins, so one ticket spawns per break.
        if (GameManager.GM.midWave && !wasMidWave)
        {
            spawnPup = true;
        }
        wasMidWave = GameManager.GM.midWave;

        if (spawnPup)
        {
            Instantiate(Pup, spawnPoint.transform.position, Quaternion.identity);
            spawnPup = false;
        }

    }
}
