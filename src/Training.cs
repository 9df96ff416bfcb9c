/*
 * Shows a first-run tutorial overlay with a layout picked by screen shape and starts the play
 * button's animator. CloseTraining saves a "training" key, and when that key exists a later Start
 * destroys the overlay at once.
 */
using UnityEngine;

public class Training : MonoBehaviour {
    float ratio;
    public GameObject tablets;
    public GameObject phones;
    public GameObject playButton;
	// Use this for initialization
	void Start () {
        if (PlayerPrefs.HasKey("training"))
        {
            playButton.GetComponent<Animator>().cullingMode = AnimatorCullingMode.CullCompletely;
            // Destroy takes effect at the end of the frame, so the rest of Start still runs.
            Destroy(gameObject);
        }
        ratio = (float)Screen.width / Screen.height;
        print(ratio);
        // A 1920x1080 screen gives about 1.78 and gets the phone layout; 2048x1536 gives about
        // 1.33 and gets the tablet layout.
        if (ratio > 1.6f)
        {
            phones.SetActive(true);
        }
        else
        {
            tablets.SetActive(true);
        }
        playButton.GetComponent<Animator>().enabled = true;
	}

    public void CloseTraining()
    {
        playButton.GetComponent<Animator>().cullingMode = AnimatorCullingMode.CullCompletely;
        PlayerPrefs.SetString("training", "t");
        Destroy(gameObject);
    }
}
