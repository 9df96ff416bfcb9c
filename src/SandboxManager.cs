/*
 * Sets up a loaded sandbox level. It detaches the Finish object and hands it the countdown text
 * and result panels. It places the default camera point 1.32 units above the spawn marker and
 * removes the marker, then seeds the Massive start point 4.25 units left of and 3.75 units above
 * that camera point.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class SandboxManager : MonoBehaviour
{
    public Transform defaultCameraPos;
    public Massive mas;

    public Text countDown;
    public GameObject Shadow;
    public GameObject ClearLevel;
    public Text levelLabel; 
    GameObject finish;

    // Start is called before the first frame update
    void Start()
    {
        finish = GameObject.FindGameObjectWithTag("Finish");
        // The new name lets SmoothCamera's lookup by the name finish succeed.
        finish.name = "finish";
        finish.transform.parent = null;
        
        var fns = finish.GetComponent<Finish>();
        fns.count = countDown;
        fns.shadow = Shadow;
        fns.clearLevel = ClearLevel;

        Transform spawn = GameObject.FindGameObjectWithTag("spawn").transform;
        defaultCameraPos.position = new Vector2(spawn.position.x, spawn.position.y + 1.32f);
        Destroy(spawn.gameObject);

        mas.temp = new Vector2(defaultCameraPos.position.x - 4.25f, defaultCameraPos.position.y + 3.75f);
        mas.startPoint = new Vector2(defaultCameraPos.position.x - 4.25f, defaultCameraPos.position.y + 3.75f);

        int bracketIndex = 0;
        // The label is the text after the first ]. With no bracket, IndexOf gives -1 and the whole
        // name is shown; a null name falls back to unnamed.
        try{
            bracketIndex = SavingSandboxLevel.levelName.IndexOf("]");
            levelLabel.text = "Level " + SavingSandboxLevel.levelName.Substring(bracketIndex + 1);
        }
        catch{
            levelLabel.text = "Level unnamed";
        }
    }

    public void LoadSandbox(string load){
        SceneManager.LoadScene(load, LoadSceneMode.Single);
        // LoadScene in single mode finishes on a later frame, so the Loading object still shows
        // meanwhile.
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
    }
}
