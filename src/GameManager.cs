/*
 * Runs the wave loop as a scene singleton. When its list of live creatures is empty it ends the
 * wave, then after timerDelay seconds it starts the next one. In the last two seconds of that
 * break it spawns, every frame, one ball of whichever color is scarcest in the scene. Starting a
 * wave spawns a health ticket, raises the creature count, may shorten the spawn interval, and
 * hands both values to SpawnManager through UpdateSpawnVals. EneMove and SpawnManager keep the
 * list current through UpdateKidsList.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake; other scripts reach the manager through this field.
    /// </summary>
    public static GameManager GM;
    public int currentWave;
    public int childrenToSpawn;
    public float spawnRate;
    public GameObject[] blues;
    public GameObject[] reds;
    public GameObject[] yellows;
    public GameObject[] whites;
    public GameObject[] blacks;
    public List<GameObject> childrenOnTheLoose;
    public bool debugOn;
    public GameObject ballFountain;
    public GameObject[] ballPrefabs;
    public GameObject Pup;
    public GameObject spawnPoint;
    public float timerDelay;
    public float timerDelayOG;
    public bool midWave;
    public AudioSource waveUpTune;
    public AudioClip[] waveUpClips;

    void Awake()
    {
        //if there already is a GM in hierarcy, delete this one
        if(GM == null)
        {
            GM = this;
        }
        else if(GM != this)
        {
            // A later instance removes its whole GameObject, so only the first one keeps running.
            Destroy(gameObject);
        }
    }

	void Start () {

        currentWave = 0;

	}
	
	void Update () {
        //if the enemy list is empty... end wave
        if (childrenOnTheLoose.Count == 0 )
        {
            // Called on every frame the list is empty, not just once, so it sets midWave and
            // recounts balls again each time.
            EndWave();
        }

        //timer
        if (midWave)
        {
            timerDelay -= Time.deltaTime;

            //start spouting some balls! Hurry!
            if(timerDelay <= 2)
            {
                // Runs once per frame while timerDelay is between 0 and 2, so the number of balls
                // spouted depends on frame rate.
                SpoutBalls();
            }
            if(timerDelay <= 0)
            {
                midWave = false;
                //start new wave
                NextWave();
                timerDelay = timerDelayOG;
            }
        }
       

	}

    /// <summary>
    /// Rebuilds the list from scratch by scanning every active GameObject for an EneMove component.
    /// </summary>
    public void UpdateKidsList()
    {
        childrenOnTheLoose.Clear();

        //find all children and add them to the list if new
        GameObject[] kids = FindObjectsOfType<GameObject>();
        foreach (GameObject child in kids)
        {
            if (child.GetComponent<EneMove>() != null && !childrenOnTheLoose.Contains(child))
            {
                childrenOnTheLoose.Add(child);
            }
        }
    }

    //no more enemies = end wave
    public void EndWave()
    {
        // The tune plays only from wave 1 on, and not while it is already playing, which matters
        // because EndWave repeats every frame.
        if(!waveUpTune.isPlaying && currentWave >0)
        {
            waveUpTune.clip = waveUpClips[Random.Range(0, waveUpClips.Length)];
            waveUpTune.Play();
        }
        // Fills the color arrays that SpoutBalls reads; it runs before midWave is raised, so the
        // arrays exist before spouting starts.
        CountBalls();
        midWave = true;
        
    }

    //Health Refill Ticket
    public void HR()
    {
        Instantiate(Pup, spawnPoint.transform.position, Quaternion.identity);
    }

    //count the balls with each tag
    public void CountBalls()
    {
        blues = GameObject.FindGameObjectsWithTag("blue");
        yellows = GameObject.FindGameObjectsWithTag("yellow");
        whites = GameObject.FindGameObjectsWithTag("white");
        blacks = GameObject.FindGameObjectsWithTag("black");
        reds = GameObject.FindGameObjectsWithTag("red");
    }

    /// <summary>
    /// Strict less-than sends ties to the color checked first, in the order blues, yellows, whites,
    /// blacks, reds. Example: 2 blues, 1 yellow and 1 white picks yellows.
    /// </summary>
    public void SpoutBalls()
    {
        int fewestBalls = 9999;
        string fewestColor = "black";

        if (blues.Length < fewestBalls)
        {
            fewestBalls = blues.Length;
            fewestColor = "blues";
        }

        if (yellows.Length < fewestBalls)
        {
            fewestBalls = yellows.Length;
            fewestColor = "yellows";
        }

        if (whites.Length < fewestBalls)
        {
            fewestBalls = whites.Length;
            fewestColor = "whites";
        }

        if (blacks.Length < fewestBalls)
        {
            fewestBalls = blacks.Length;
            fewestColor = "blacks";
        }

        if (reds.Length < fewestBalls)
        {
            fewestBalls = reds.Length;
            fewestColor = "reds";
        }
        switch (fewestColor)
        {
            case "blues":
                // The ballPrefabs indices follow the same order: 0 blue, 1 yellow, 2 white, 3
                // black, 4 red.
                Instantiate(ballPrefabs[0], ballFountain.transform.position, Quaternion.identity);
                break;
            case "yellows":
                Instantiate(ballPrefabs[1], ballFountain.transform.position, Quaternion.identity);
                break;
            case "whites":
                Instantiate(ballPrefabs[2], ballFountain.transform.position, Quaternion.identity);
                break;
            case "blacks":
                Instantiate(ballPrefabs[3], ballFountain.transform.position, Quaternion.identity);
                break;
            case "reds":
                Instantiate(ballPrefabs[4], ballFountain.transform.position, Quaternion.identity);
                break;
            default:
                break;
        }

        // Recounting right away lets the next frame's pick see the scene as it now stands.
        CountBalls();
    }

    //upping Variables for next wave and starting staggered spawns
    public void NextWave()
    {
        //HR deploy
        HR();

        //upping # of spawnings
        currentWave ++;
        // Three creatures per wave number, so wave 4 spawns 12.
        childrenToSpawn = currentWave * 3;

        // The interval drops 0.5 seconds at each of waves 3, 5, 7 and 10, 2 seconds in all.
        switch (currentWave)
        {
            case 3:
                spawnRate -= .5f;
                break;
            case 5:
                spawnRate -= .5f;
                break;
            case 7:
                spawnRate -= .5f;
                break;
            case 10:
                spawnRate -= .5f;
                break;

            default:
                break;
        }
        //Spawn MANAR!
       GameObject.Find("SpawnManager").GetComponent<SpawnManager>().UpdateSpawnVals();
    }

}
