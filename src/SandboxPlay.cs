/*
 * Starts a test run of the sandbox level. Awake restores the camera position saved for the current
 * level name. LoadLevel stores the camera position, requires both a spawn and a finish object,
 * then saves the level and loads the play scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SandboxPlay : MonoBehaviour
{
    public SavingSandboxLevel saver;
    public Placer placer;
    public ErrorCatcher error;
    public Vector2 cameraPos;
    private static bool editing = false;
    public GameObject loading;
    public string level = "sandboxloader";
    //Methods

    private void Awake()
    {
        error = GameObject.Find("Error_manager").GetComponent<ErrorCatcher>();
        editing = true;
        // The camera keys are prefixed with the level name, so each level reopens at the camera
        // position saved when it was last run.
        if (PlayerPrefs.HasKey(SavingSandboxLevel.levelName + "camerax"))
        {
            Camera.main.transform.position = new Vector2(PlayerPrefs.GetFloat(SavingSandboxLevel.levelName + "camerax"), PlayerPrefs.GetFloat(SavingSandboxLevel.levelName + "cameray"));
        }
    }

    public void LoadLevel()
    {
        RateLevel.isOnline = false;
        cameraPos = Camera.main.transform.position;
        PlayerPrefs.SetFloat(SavingSandboxLevel.levelName + "camerax", cameraPos.x);
        PlayerPrefs.SetFloat(SavingSandboxLevel.levelName + "cameray", cameraPos.y);
        GameObject finish = GameObject.FindGameObjectWithTag("Finish");
        GameObject spawn = GameObject.FindGameObjectWithTag("spawn");
        // Each missing-object case hides the loading panel, shows its own message and returns
        // without saving.
        if (spawn == null && finish == null)
        {
            loading.SetActive(false);
            error.Error("Running is impossible without spawn and finish.");
            return;
        }
        if (spawn == null)
        {
            loading.SetActive(false);
            error.Error("Running is impossible without spawn.");
            return;
        }
        if (finish == null)
        {
            error.Error("Running is impossible without finish.");
            loading.SetActive(false);
            return;
        }


        Show_Ad.instance.AdPlay();
        // Saving writes the file right away; SaveAll then shows the loading panel and schedules
        // Saving again after 0.1 seconds.
        saver.Saving();
        saver.SaveAll();
        SceneManager.LoadScene(level);

    }
}
