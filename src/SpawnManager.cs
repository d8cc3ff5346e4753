/*
 * Spawns one random creature at a random Spawns-tagged point every timerOG seconds until
 * EnetoSpawn runs out. GameManager refills both values at each new wave through UpdateSpawnVals.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {

    public GameObject[] spawns;
    public GameObject[] enemies;
    public float timer;
    public float timerOG;
    public int EnetoSpawn;
    public AudioClip[] spawnCries;


	// Use this for initialization
	void Start () {
        spawns = GameObject.FindGameObjectsWithTag("Spawns");
        // The count used before the first UpdateSpawnVals call.
        EnetoSpawn = 10;
	}
	
	// Update is called once per frame
	void Update () {
        timer -= Time.deltaTime;
        if(timer <= 0)
        {

            //only spawn if there are enough spawns to make
            if (EnetoSpawn > 0)
            {
                GameObject enemyTospawn = enemies[Random.Range(0, enemies.Length)];
                GameObject locationOfSpawn = spawns[Random.Range(0, spawns.Length)];
                Instantiate(enemyTospawn, locationOfSpawn.transform.position, Quaternion.identity);
                AudioSource.PlayClipAtPoint(spawnCries[Random.Range(0, spawnCries.Length)], locationOfSpawn.transform.position);
                EnetoSpawn--;
                // Reset only after a spawn, so once EnetoSpawn reaches 0 the timer stays expired
                // and UpdateKidsList runs every frame.
                timer = timerOG;
            }
            GameManager.GM.UpdateKidsList();    
        }
	}

    public void UpdateSpawnVals()
    {
        timerOG = GameManager.GM.spawnRate;
        EnetoSpawn = GameManager.GM.childrenToSpawn;
    }
}
