/*
 * Drives one colored creature. Start picks one of five colors, tints both renderers, and sets
 * speed, health, sway period and cry from the object's tag. Each frame it faces the player, walks
 * forward with a rolling sway and raycasts ahead. A player hit stops it for good, passes dmg to
 * PlayerScript and starts a timed lift-and-slam. A shot ball whose tag names the creature's color
 * costs it 0.3 health, shrinks it and can drop it to a younger tier. GameManager's list of live
 * creatures is refreshed after every collision and on destroy.
 */
using UnityEngine;

public class EneMove : MonoBehaviour {

    public float enemySpeed;//enemy speed
    public float rayLength;//raycast length
    public float DPS;//damage per second?
    private bool isWalking;//should it move
    /// <summary>
    /// Filled in Start with index 0 black, 1 white, 2 red, 3 blue, 4 yellow, the same order the
    /// collision switch uses to match ball tags.
    /// </summary>
    private Color[] enemyColors;//all possible colors
    /// <summary>
    /// Overwritten in Start by Random.Range with int bounds, which excludes the upper bound, so it
    /// ends up between 0 and 4 whatever the inspector held.
    /// </summary>
    public int myColorNumber;//current index for colors
    /// <summary>
    /// Set by the tier methods to 0.9, 0.6 or 0.3, and after each damaging hit also used as the
    /// uniform local scale.
    /// </summary>
    public float health;//enemy health
    public AudioClip[] screams;
    private AudioSource screamSource;
    public AudioClip squish;
    public AudioClip goodbye;
    public AudioClip statueSFX;
    public float dmg;
    /// <summary>
    /// Start writes to entries 0 and 1, so at least two renderers must be assigned.
    /// </summary>
    public MeshRenderer[] colorTheseMeshes;//accessor for colored renders

     

    //slamming lerp effect
    public bool turnToStone;
    public float statueSpeed;
    public Vector3 slamAmount;
    /// <summary>
    /// Counts down while turnToStone is set: above 1 the creature lifts, at or below 1 it slams,
    /// and at 0 the countdown is reset to timerAnimOG.
    /// </summary>
    public float timerAnim;
    public float timerAnimOG;

    //Snake bite
    public float angle;
    public float period;
    /// <summary>
    /// Accumulated seconds fed to the sine roll; it only advances while the creature is walking.
    /// </summary>
    private float time;
    public float floatDampen = 20;

    void Start () {
        screamSource = GetComponent<AudioSource>();
        enemyColors = new Color[5];
        enemyColors[0] = Color.black;
        enemyColors[1] = Color.white;
        enemyColors[2] = Color.red;
        enemyColors[3] = Color.blue;
        enemyColors[4] = Color.yellow;


        //assign enemy color
        myColorNumber = Random.Range(0, enemyColors.Length);
        // Sets both the base and the emission color so the tint also glows; reading .material
        // gives each renderer its own material instance.
        colorTheseMeshes[0].material.SetColor("_Color", enemyColors[myColorNumber]);
        colorTheseMeshes[1].material.SetColor("_Color", enemyColors[myColorNumber]);
        colorTheseMeshes[0].material.SetColor("_EmissionColor", enemyColors[myColorNumber]);
        colorTheseMeshes[1].material.SetColor("_EmissionColor", enemyColors[myColorNumber]);
        isWalking = true;
        //Age Groups
        if (gameObject.tag == "Old")
        {
            oldMove();
        }
        if (gameObject.tag == "Mid")
        {
            midMove();
        }
        if (gameObject.tag == "Young")
        {
            youngMove();
        }
    }
    
    void Update () {

        // Looked up by tag every frame; with no player present the creature does not turn, and its
        // ray can hit nothing tagged Player.
        GameObject targ = GameObject.FindGameObjectWithTag("Player");

        //look at player object (unless frozen)
        if (!turnToStone && targ != null)
        {
            transform.LookAt(targ.transform);
        }

        //raycast for Player Detection
        if (isWalking)
        {
            //Move forward
            Vector3 movement = transform.TransformDirection(Vector3.forward);
            // Scaled by deltaTime so enemySpeed is in units per second; at speed 3 a creature
            // covers 3 units each second along its facing.
            movement = movement * enemySpeed * Time.deltaTime;
            transform.position += movement;

            Vector3 origin = transform.position;
            Vector3 direc = transform.TransformDirection(Vector3.forward);
             RaycastHit hit;

            // The ray starts at the already-moved position and runs rayLength along the facing.
            // The returned bool is not kept; the collider check below decides whether the player
            // was hit.
            Physics.Raycast(origin, direc, out hit, rayLength);
             if (hit.collider != null && hit.collider.tag == "Player")
            {
                // Cleared here and never set again, so after one hit the creature stops walking,
                // swaying and casting for the rest of its life.
                isWalking = false;
                GetComponent<AudioSource>().Stop();
                PlayerScript player = hit.collider.gameObject.GetComponent<PlayerScript>();
                // Handing over the amount and raising takeDamage lets PlayerScript.Update run the
                // hurt effect toward dmg.
                player.damage = dmg;
                player.takeDamage = true;

                //random hurt sound
                player.PlayHitSound(Random.Range(0,player.hitSFX.Length));

                //trigger stone transform
                turnToStone = true;

                //alarm scream
                screamSource.clip = statueSFX;
                screamSource.loop = false;
                screamSource.Play();
            }
            Debug.DrawRay(origin, direc*rayLength, Color.red);



            //Animation 
            time += Time.deltaTime;
            // Roll is sin(time / period) * angle. With period 0.5 one full sway takes about 3.14
            // seconds, and younger tiers' shorter periods sway faster.
            float scale = Mathf.Sin(time / period);
            // Keeps the x and y angles LookAt set, so the creature still faces the player.
            transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x,  transform.localEulerAngles.y,  scale * angle));
        }

        //turn to stone
        if (turnToStone)
        {
            // The first slam counts down from timerAnim's inspector value; later slams count down
            // from timerAnimOG.
            timerAnim -= Time.deltaTime;

        // SLAM DOWN
            Quaternion up = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, up, statueSpeed * Time.deltaTime);
            if (timerAnim > 1)
            {
                // Lerping toward position plus a fixed offset moves a fraction of slamAmount /
                // floatDampen each frame rather than settling on a target; with floatDampen 20 the
                // lift is a slow drift.
                transform.position = Vector3.Lerp(transform.position, transform.position + (slamAmount / floatDampen), Time.deltaTime * statueSpeed);

            }
            if (timerAnim <= 1)
            {
                Debug.Log("Come on and slam");
                // The downward lerp only runs while the creature is above y = -4.5, so the slam
                // stops at that height.
                if (transform.position.y > -4.5f)
                {
                    // Moves at twice the lift rate and uses the full slamAmount instead of the
                    // dampened one.
                    transform.position = Vector3.Lerp(transform.position, transform.position - slamAmount, Time.deltaTime * statueSpeed*2);
                }
            }
            if (timerAnim <= 0)
            {
                turnToStone = false;
                timerAnim = timerAnimOG;
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        // Each case needs the other object's tag to name this creature's color and its pickMeUp to
        // be flagged beingShot by Guncontrol, so a resting ball of the right color does nothing.
        switch (myColorNumber)
        {
            case 0://black
                if (other.gameObject.tag == "black" && other.gameObject.GetComponent<pickMeUp>().beingShot)
                {
                    // Trace for an Old creature: 0.9 > 0.3, so health becomes 0.6, CheckSpeed
                    // moves it to the mid tier, and scale becomes 0.6. The next hit gives 0.3 and
                    // the young tier. Then 0.3 is not above 0.3, so the else branch destroys it. A
                    // young creature dies on its first matching hit.
                    if (health > 0.3f)
                    {
                        health = health - 0.3f;
                        AudioSource.PlayClipAtPoint(squish, other.transform.position);
                        CheckSpeed(health);
                        // A damaging hit uses up the ball; on the killing hit only the creature is
                        // destroyed.
                        Destroy(other.gameObject);
                        transform.localScale = new Vector3(health, health, health);
                    }
                    else
                    {
                        // Played at the player's position, not the creature's.
                        AudioSource.PlayClipAtPoint(goodbye,GameObject.FindGameObjectWithTag("Player").transform.position);
                        Destroy(gameObject);
                    }
                }
                break;
            case 1://white
                if (other.gameObject.tag == "white" && other.gameObject.GetComponent<pickMeUp>().beingShot)
                {
                    if (health > 0.3f)
                    {
                        health = health - 0.3f;
                        AudioSource.PlayClipAtPoint(squish, other.transform.position);
                        CheckSpeed(health);
                        Destroy(other.gameObject);
                        transform.localScale = new Vector3(health,health,health);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(goodbye, GameObject.FindGameObjectWithTag("Player").transform.position);
                        Destroy(gameObject);
                    }
                }
                break;
            case 2://red
                if (other.gameObject.tag == "red" && other.gameObject.GetComponent<pickMeUp>().beingShot)
                {
                    if (health > 0.3f)
                    {
                        health = health - 0.3f;
                        AudioSource.PlayClipAtPoint(squish, other.transform.position);
                        CheckSpeed(health);
                        Destroy(other.gameObject);
                        transform.localScale = new Vector3(health, health, health);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(goodbye, GameObject.FindGameObjectWithTag("Player").transform.position);
                        Destroy(gameObject);
                    }
                 }
                break;
            case 3://blue
                if (other.gameObject.tag == "blue" && other.gameObject.GetComponent<pickMeUp>().beingShot)
                {
                    if (health > 0.3f)
                    {
                        health = health - 0.3f;
                        AudioSource.PlayClipAtPoint(squish, other.transform.position);
                        CheckSpeed(health);
                        Destroy(other.gameObject);
                        transform.localScale = new Vector3(health, health, health);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(goodbye, GameObject.FindGameObjectWithTag("Player").transform.position);
                        Destroy(gameObject);
                    }
                }
                break;
            case 4://yellow
                if (other.gameObject.tag == "yellow" && other.gameObject.GetComponent<pickMeUp>().beingShot)
                {
                    if (health > 0.3f)
                    {
                        health = health - 0.3f;
                        AudioSource.PlayClipAtPoint(squish, other.transform.position);
                        CheckSpeed(health);
                        Destroy(other.gameObject);
                        transform.localScale = new Vector3(health, health, health);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(goodbye, GameObject.FindGameObjectWithTag("Player").transform.position);
                        Destroy(gameObject);
                    }
                }
                break;
            default:
                break;
        }
     
        // Runs after every collision, including non-matching ones. Destroy is deferred, so a creature
        // killed here is still listed; OnDestroy takes it off.
        GameManager.GM.UpdateKidsList();
    }

    /// <summary>
    /// Keeps destroyed creatures out of GameManager's list; its Update ends the wave when that list
    /// is empty.
    /// </summary>
    void OnDestroy()
    {
        GameManager.GM.childrenOnTheLoose.Remove(gameObject);
    }

    /// <summary>
    /// The three tier setters each set speed, health and sway period and play one of screams[0..2],
    /// so screams needs three clips. Older tiers move and sway slower.
    /// </summary>
    void oldMove()
    {
        //audio
        enemySpeed = 2f;
        health = 0.9f;
        screamSource.clip = screams[2];
        screamSource.Play();
        period = 1;
    }

    void midMove()
    {
        //audio
        enemySpeed = 3.0f;
        health = 0.6f;
        screamSource.clip = screams[1];
        screamSource.Play();
        period = .5f;
    }

    void youngMove()
    {
        //audio
        enemySpeed = 4f;
        health = .3f;
        screamSource.clip = screams[0];
        screamSource.Play();
        period = .3f;
    }

    /// <summary>
    /// Approximately absorbs float error from subtraction, so 0.9 minus 0.3 still matches 0.6. A
    /// match reassigns health to the exact tier value and restarts that tier's cry; a value off the
    /// three tiers changes nothing.
    /// </summary>
    void CheckSpeed(float health)
    {
        if(Mathf.Approximately(health, .9f))
        {
            oldMove();
        }

        if (Mathf.Approximately(health, .6f))
        {
            midMove();
        }
        
        if (Mathf.Approximately(health, .3f))
        {
            youngMove();
        }
    }
}
