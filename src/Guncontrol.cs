/*
 * Runs the suction gun. Holding the right button casts a ray from the screen center and starts
 * pulling any pickMeUp ball toward the gun. Within one unit the ball is shrunk and held as a
 * bullet, up to four. Held bullets ride slot objects that orbit the gun tip, faster while the
 * scroll wheel turns, and a left click fires the highest one forward. Firing flags the ball as
 * beingShot, which lets EneMove count its hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guncontrol : MonoBehaviour {

    public float suckPower;
    public float blowPower;
    public GameObject objToSuck;
    public GameObject tipOfGun;
    public GameObject player;
    public bool sucking;
    public bool rotateAmmo;
    public float distance;
    public float pickupSmooth;
    public float rayLength;
    public LayerMask rayCastMask;
    public Vector3 shrinkAmount;
    public Vector3 desiredPosition;
    public float rotationSpeed;
    public float rotationSpeedOG;
    /// <summary>
    /// Divides each scroll step, so a larger value makes the wheel change rotationSpeed less.
    /// </summary>
    public float rotateDamper;

    public List<GameObject> bullets;
    /// <summary>
    /// bullets[i] is placed on bulletSlots[i], so this list needs at least as many slots as the
    /// four bullets the gun can hold.
    /// </summary>
    public List<GameObject> bulletSlots;
    [SerializeField]
    private GameObject bulletToShoot;
    private AudioSource[] gunSources;
    public AudioClip[] gunSFX;
    public GameObject laserPointer;

    //For rotation around a centered object
    public Vector3 axis = Vector3.right;
 
    public float radius = 2, radiusSpeed = 0.5f;

    // Use this for initialization
    void Start () {
        gunSources = GetComponents<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The four-bullet cap is checked here; once the gun is full, a ball being pulled stops
        // moving and the right-button raycast runs instead.
        if (sucking && bullets.Count<4)
        {
            Suck(objToSuck);
        }
        else
        {
            Pickup();
        }

        //rotate forward if scrollwheel is moved
        if(Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Builds up while the wheel moves and snaps back to rotationSpeedOG on the first frame
            // it is still.
            rotationSpeed += Input.GetAxis("Mouse ScrollWheel")/rotateDamper;
        }
        else
        {
            rotationSpeed =rotationSpeedOG;
        }

        foreach (GameObject slot in bulletSlots)
        {
            slot.transform.RotateAround(tipOfGun.transform.position, tipOfGun.transform.forward, rotationSpeed * Time.deltaTime);
        }


        //check if there's anything in the bullets list
        if(bullets.Count > 0 && bullets.Count <5)
        {
            for(int i = 0; i<bullets.Count ; i++)
            {
                bullets[i].transform.position = bulletSlots[i].transform.position; 
                // Repeated every frame for each held bullet so it does not collide with the player
                // while riding its slot.
                Physics.IgnoreCollision(bullets[i].GetComponent<Collider>(), player.GetComponent<Collider>());


            }
        }

        //shooting a ball; need to get to the top one in list
        if (Input.GetMouseButtonDown(0) && bullets.Count>0)
        {
            // Fires whichever held bullet is highest in world y at this moment; on a tie the
            // earlier list entry is kept.
            bulletToShoot = bullets[0];
            for (int i = 0; i < bullets.Count; i ++)
            {
                if(bullets[i].transform.position.y > bulletToShoot.transform.position.y)
                {
                    bulletToShoot = bullets[i];
                }
            }
            ShootBall(bulletToShoot);
        }

        //if right click released, stop making that noise and hide the laser
        if (Input.GetMouseButtonUp(1))
        {
            gunSources[0].clip = gunSFX[2];
            // Starts the release clip 0.2 seconds in.
            gunSources[0].time = .2f;
            gunSources[0].Play();
            laserPointer.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    //suck bullet in
    void Suck(GameObject obj)
    {
        // Moves the ball a deltaTime * pickupSmooth fraction of the remaining gap each frame, so
        // it slows as it nears the gun.
        obj.transform.position = Vector3.Lerp(obj.transform.position, gameObject.transform.position, Time.deltaTime * pickupSmooth);

            distance = Vector3.Distance(obj.transform.position, gameObject.transform.position);
        // The Contains check keeps a ball that is already held from being added twice.
        if (distance < 1 && !bullets.Contains(obj))
        {
            AddToInventory(obj);
            sucking = false;
        }


    }

    void Pickup()
    {
        //pick up if right click held
        if (Input.GetMouseButton(1))
        {
            laserPointer.GetComponent<MeshRenderer>().enabled = true; // Turning the ray ON
            int x = Screen.width / 2;
            int y = Screen.height / 2;

            // Aims through the center of the main camera's screen; the debug ray below is drawn
            // along the gun's own forward instead.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y));
            Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * rayLength, Color.blue);

            RaycastHit hit;

            // Only layers in rayCastMask can be hit, and only a ball not already held becomes the
            // target; a new hit replaces any ball still being pulled.
            if (Physics.Raycast(ray, out hit, rayLength, rayCastMask))
            {
                pickMeUp ball = hit.collider.GetComponent<pickMeUp>();
                if(ball != null && !bullets.Contains(ball.gameObject))
                {
                    sucking = true;
                    objToSuck = ball.gameObject; 
                }     
            }

            // Restarts the suction clip on source 0 whenever it ends while the button is held.
            if (!gunSources[0].isPlaying)
            {
                gunSources[0].clip = gunSFX[1];
                gunSources[0].Play();
            }
               
        }

    }

    //shoot baebz
    void ShootBall( GameObject ballToShoot)
    {
        bullets.Remove(ballToShoot);
        // Making the body non-kinematic hands the ball back to physics so AddForce can launch it.
        ballToShoot.GetComponent<pickMeUp>().beingShot = true;
        ballToShoot.GetComponent<Rigidbody>().isKinematic = false;
        ballToShoot.GetComponent<Rigidbody>().AddForce(transform.forward * blowPower);

        // Walks the sources from the last one down to index 1 and plays the shot clip on the first
        // idle one; setting i to 0 ends the loop. Source 0, used for suction, is never chosen, and
        // if all others are busy no shot sound plays.
        for (int i = gunSources.Length - 1; i > 0; i--)
        {
            if (!gunSources[i].isPlaying)
            {
                gunSources[i].clip = gunSFX[0];
                gunSources[i].Play();
                i = 0;
            }
        }

    }

    void CheckAddToInv()
    {
    }

    void AddToInventory (GameObject munition)
    {
        //not over or under the shrink limit
        munition = ShrinkBullet(munition);
        // A null result means the ball was too small and has been destroyed, so nothing is stored.
        if (munition != null)
        {
            // Made kinematic so Update can move the ball onto its slot without physics working
            // against it.
            munition.GetComponent<Rigidbody>().isKinematic = true;
        
            //adding to list of bullets
            bullets.Add(munition);
            //audio
            gunSources[1].clip = gunSFX[3];
            gunSources[1].Play();
        }

    }

    GameObject ShrinkBullet(GameObject bullet)
    {
        // Only the x axis is compared. With shrinkAmount 0.3 on all axes, a ball of scale 1 is
        // held at 0.7, then 0.4, then 0.1; at 0.1 it is not above 0.3, so it is destroyed on
        // pickup.
        if (bullet.transform.localScale.x > shrinkAmount.x)
        {
            bullet.transform.localScale -= shrinkAmount;
            return bullet;
        }
        else
        {
            Destroy(bullet);
            return null;
        }
    }
    
    void EnlargeBullet(GameObject bullet)
    {
        bullet.transform.localScale += shrinkAmount;
    }

}
