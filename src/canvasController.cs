/*
 * Drives a full-screen wave intro overlay that follows the game manager's midWave flag. While a
 * wave runs, the canvas is enabled, its texts are refreshed for the wave, and it slides toward the
 * camera before its image and texts fade in. Once midWave clears, the elements fade out and the
 * canvas slides back to its start distance, where it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class canvasController : MonoBehaviour {

    public Text waveText, storyText;
    public Image background;

    Canvas myCanv;

    public float effectSpeed, planeDist, timer, timerOG;

    /// <summary>
    /// Texts are matched by child object name, so renaming them in the scene leaves the inspector
    /// values in place. All three elements start fully transparent so the first fade-in begins from
    /// invisible.
    /// </summary>
    private void Start () {
        myCanv = GetComponent<Canvas> ();
        myCanv.planeDistance = planeDist;

        foreach (Text child in GetComponentsInChildren<Text> ()) {
            if (child.name == "WaveText") {
                waveText = child.GetComponent<Text> ();
            } else if (child.name == "StoryText") {
                storyText = child.GetComponent<Text> ();
            }
        }
        background = GetComponentInChildren<Image> ();
        background.GetComponent<CanvasRenderer> ().SetAlpha (0f);
        waveText.GetComponent<CanvasRenderer> ().SetAlpha (0f);
        storyText.GetComponent<CanvasRenderer> ().SetAlpha (0f);

        UpdateValues ();
    }

    private void Update () {

        if (GameManager.GM.midWave == true) {
            if (!myCanv.enabled) {
                myCanv.enabled = true;
                UpdateValues ();
            }

            // Moves by effectSpeed units per second toward 2; for example, at effectSpeed 400 a
            // distance of 1000 reaches 200 after 2 seconds.
            myCanv.planeDistance = Mathf.MoveTowards (myCanv.planeDistance, 2f, Time.deltaTime * effectSpeed);

            // Fading waits until the canvas is close enough to the camera.
            if (myCanv.planeDistance <= 200) {
                background.CrossFadeAlpha (0.8f, 1f, false);
                storyText.CrossFadeAlpha (1f, 1f, false);
                waveText.CrossFadeAlpha (1f, 1f, false);
            }
        }

        else if ((background.GetComponent<CanvasRenderer> ().GetAlpha () > 0f) && (myCanv.enabled == true)) {
            // Runs only while the background is still visible, so an already hidden overlay is
            // left alone.
            background.CrossFadeAlpha (0f, 1f, false);
            storyText.CrossFadeAlpha (0f, 1f, false);
            waveText.CrossFadeAlpha (0f, 1f, false);
            myCanv.planeDistance = Mathf.MoveTowards (myCanv.planeDistance, planeDist, Time.deltaTime * effectSpeed);
            if (myCanv.planeDistance >= planeDist) {
                myCanv.enabled = false;
            }

        }

    }

    private void UpdateValues () {
        // The wave count is zero-based, so currentWave 0 shows "WAVE 1" with the first story line;
        // past the tenth wave the story text is left unchanged.
        switch (GameManager.GM.currentWave + 1) {
            case 1:
                storyText.text = "Every day they waved goodbye...";
                break;
            case 2:
                storyText.text = "Dropped off, wound up...";
                break;
            case 3:
                storyText.text = "I used to like this job...";
                break;
            case 4:
                storyText.text = "Laughing and screaming every day...";
                break;
            case 5:
                storyText.text = "Have you ever been idolized?";
                break;
            case 6:
                storyText.text = "I hear them in my dreams...";
                break;
            case 7:
                storyText.text = "All I want is silence...";
                break;
            case 8:
                storyText.text = "All I want is peace...";
                break;
            case 9:
                storyText.text = "I know now I must pelt them...";
                break;
            case 10:
                storyText.text = "Until I am released.";
                break;
        }
        waveText.text = "WAVE " + (GameManager.GM.currentWave + 1);
    }
}
