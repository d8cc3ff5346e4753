/*
 * Shows the player's health through the camera's vignette. Each hit from EneMove pushes chromatic
 * aberration up to the hit's damage and adds 0.2 to vignette intensity, and intensity above 0.8
 * means death. On death it disables the first-person controller, tips the view sideways, pulses
 * the vignette and reloads scene 0 once deathTimer runs out. Touching a Ticket starts a refill
 * that fades intensity back to zero. Sprint breathing and jump sounds share breathingSource.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerScript : MonoBehaviour {

    public Camera camToJuice;
    public float hurtSpeed;
    public float hurtTime;
    public bool takeDamage;
    public bool isDead;
    public bool refill;
    public float damage;

    public float deathTimer;

    private AudioSource playerSource;
    public AudioSource breathingSource;
    public AudioClip[] hitSFX;
    public AudioClip[] jumps;
    public AudioClip breathing;
    public AudioClip powerUPPPPPPPP;


    // Use this for initialization level audio manager
    void Start () {
        playerSource = GetComponent<AudioSource>();
        camToJuice = Camera.main;
        deathTimer = 20;
    }
	
	// Update is called once per frame
	void Update () {

        if (takeDamage)
        {
            
            VignetteAndChromaticAberration vignette = camToJuice.GetComponent<VignetteAndChromaticAberration>();
            // When aberration reaches damage, intensity rises by 0.2. Starting from 0.3, three
            // hits give 0.9, which the else branch sees as above 0.8 and sets isDead.
            vignette.chromaticAberration = Mathf.MoveTowards(vignette.chromaticAberration, damage, Time.deltaTime * hurtSpeed);
            if (vignette.chromaticAberration >= damage)
            {
                takeDamage = false;
                Debug.Log("BEFORE " + vignette.intensity);
                vignette.intensity += .2f;
                Debug.Log("AFTER " + vignette.intensity);
            }
        }

        //vingette has returned healthy
        else
        {
            VignetteAndChromaticAberration vignette = camToJuice.GetComponent<VignetteAndChromaticAberration>();
            if (vignette.chromaticAberration > .2f)
            {
                // Eases the hurt flash back down to 0.2 at hurtSpeed per second.
                vignette.chromaticAberration = Mathf.MoveTowards(vignette.chromaticAberration, .2f, Time.deltaTime * hurtSpeed);
            }
            if (vignette.intensity > .8f )
            {
                isDead = true;
            }
        }


        if (isDead)
        {
            GetComponent<RigidbodyFirstPersonController>().enabled = false;
            VignetteAndChromaticAberration vignette = camToJuice.GetComponent<VignetteAndChromaticAberration>();
            transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -90));
            // PingPong swings intensity between 0 and 0.8, one sweep every 0.8 / 0.6, about 1.33
            // seconds.
            vignette.intensity = Mathf.PingPong(Time.time * .6f, .8f);
            deathTimer -= Time.deltaTime;
            // The reload waits for both the 20 seconds set in Start and a pulse at 0.6 or
            // brighter.
            if(deathTimer <= 0 && vignette.intensity >= .6f)
            {
                SceneManager.LoadScene(0);
            }
        }

        //pickup health ticket
        if (refill)
        {
            VignetteAndChromaticAberration vignette = camToJuice.GetComponent<VignetteAndChromaticAberration>();
            // Dividing by 1000 makes the fade very slow; below 0.2 intensity snaps to 0 and the
            // refill ends.
            vignette.intensity =  Mathf.Lerp(vignette.intensity, 0, Time.deltaTime * hurtSpeed / 1000);
            if (vignette.intensity < .2)
            {
                vignette.intensity = 0;
                if(vignette.intensity == 0)
                {
                    refill = false;
                }
            }
        }

        //breathing while sprinting
        if (Input.GetKey(KeyCode.LeftShift) && !breathingSource.isPlaying)
        {
            breathingSource.clip = breathing;

            // The clip is loaded whenever shift is held, but it plays only while a movement axis
            // is nonzero.
            if(Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
            {
                breathingSource.Play();
            }
        }
        if(Input.GetKeyDown(KeyCode.Space) && gameObject.GetComponent<RigidbodyFirstPersonController>().Grounded)
        {
            // Replaces whatever breathingSource was playing.
            breathingSource.clip = jumps[Random.Range(0,jumps.Length)];
            breathingSource.Play();
        }
    }

    public void PlayHitSound(int index)
    {

        // index must fall within hitSFX; EneMove passes a random index in range.
        playerSource.clip = hitSFX[index];
        playerSource.Play();
    }

    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Ticket")
        {
            refill = true;
            AudioSource.PlayClipAtPoint(powerUPPPPPPPP, other.transform.position);
            Destroy(other.gameObject);
        }
    }
}
