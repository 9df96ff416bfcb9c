/*
 * Runs a level in two phases: building, then driving. While not playing, Update copies the id and
 * rotation of each slot's placed part every frame. Play lays those ids out as an n-by-m grid,
 * spawns one prefab per nonzero id under a new "car" object, points the camera at the car and
 * starts spring-chain processing. Restart destroys every "car" object, resets the static counters
 * other scripts share and brings back the building panel. Static fields such as isPlaying, isPause
 * and detailCount are read elsewhere; Mission, for example, reads isPlaying and detailCount.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Massive : MonoBehaviour
{
    [Header("Spawn")]
    public GameObject[] slots;
    /// <summary>
    /// Id of the part in each slot, indexed like slots. Update refreshes it every frame while
    /// building, and an empty slot gives 0. Awake sizes it n*m, so slots.Length must not exceed
    /// n*m.
    /// </summary>
    int[] ids;
    /// <summary>
    /// Rotation of each slot's part, or identity for an empty slot. It is filled alongside ids.
    /// </summary>
    public Quaternion[] rot_ids;
    /// <summary>
    /// Part id k spawns prefabs[k - 1], so an id of k needs at least k entries here.
    /// </summary>
    public GameObject[] prefabs;

    [Header("Spawn")] public int playCameraSize = 12;
    public Vector3 startPoint;

    /// <summary>
    /// ids reshaped row by row in Play: spawn_ids[i, j] = ids[i*m + j].
    /// </summary>
    public int[,] spawn_ids;
    public int n;
    public int m;

    int kol;
    int rot;

    [Header("Different")]
    public GameObject Panel;
    public GameObject PlayButtons;

    /// <summary>
    /// Keeps the startPoint from Awake. The spawn loop moves startPoint, so Play and Restart copy
    /// this value back before using it.
    /// </summary>
    public Vector2 temp;

    /// <summary>
    /// These statics survive scene loads, so Awake and Restart zero them at the start of each scene
    /// or run.
    /// </summary>
    public static int flyKol = 0;
    public static bool tail = false;

    public static int springCount = 0;

    public Vector3 cameraStartPosition;

    /// <summary>
    /// While building, a value of zero or less hides the buttons group and a positive value shows
    /// it.
    /// </summary>
    public static int matches = 0;

    public GameObject buttons;

    public GameObject[] background;

    /// <summary>
    /// The built car's children in hierarchy order, captured at the end of Play.
    /// </summary>
    public static GameObject[] carElements;

    /// <summary>
    /// False while building and true from Play until Restart. Update samples the slots only while
    /// it is false.
    /// </summary>
    public static bool isPlaying;
    public static bool isPause;

    /// <summary>
    /// Count of parts spawned by Play, which Mission compares with countDetails. Awake does not
    /// clear it; MissionsController.Start, Restart and PauseRestart do.
    /// </summary>
    public static int detailCount = 0;
    public static int spawnKol = 0;

    public GameObject missionManager;
    public Transform missionsList;

    /// <summary>
    /// First child tagged "spring" that SearchSpring finds. SpringDetection starts its walk here.
    /// </summary>
    GameObject firstSpring;

    /// <summary>
    /// Counts SpringDetection calls during one run. Rewiring the first spring happens only once the
    /// count is above 1.
    /// </summary>
    int iterationCount;

    void Awake()
    {
        // Puts every background back to its starting state before the statics are reset.
        foreach (GameObject obj in background)
        {
            obj.GetComponent<ChangeBackground>().ResetBackground();
        }

        isPlaying = false;
        matches = 0;
        tail = false;
        iterationCount = 0;
        springCount = 0;
        spawnKol = 0;
        flyKol = 0;
        temp = startPoint;
        // The grid and slot buffers depend on n and m, so both must be set before Awake runs.
        spawn_ids = new int[n, m];
        ids = new int[n * m];
        rot_ids = new Quaternion[n * m];
    }

    void Start()
    {
        // Clears the pause flag and both soundPlay flags when the scene starts.
        isPause = false;
        soundPlay.playHover = false;
        soundPlay.playHelic = false;
    }
    public GameObject pause;
    public GameObject loading;
    public GameObject shadow;
    void Update()
    {
        // Escape opens the pause menu only when the game is not already paused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPause)
            {
                PauseEnable();
            }
        }
        if (!isPlaying)
        {
            // matches is clamped at 0, and DisableButtons keeps being called each frame while it
            // stays there.
            if (matches <= 0)
            {
                matches = 0;
                DisableButtons();
            }
            else
            {
                buttons.SetActive(true);
            }
            // Samples the first child of each slot, so ids and rot_ids hold the layout of the last
            // frame before Play. An empty slot gives id 0, which Play skips.
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].transform.childCount > 0)
                {
                    ids[i] = slots[i].transform.GetChild(0).GetComponent<Id>().id;
                    rot_ids[i] = slots[i].transform.GetChild(0).rotation;
                }
                else
                {
                    ids[i] = 0;
                    rot_ids[i] = new Quaternion(0, 0, 0, 1);
                }
            }
        }
    }

    void DisableButtons()
    {
        for (int i = 0; i < buttons.transform.childCount; i++)
        {
            // Plays the closing animation on each child that has enableAnim.
            if (buttons.transform.GetChild(i).GetComponent<enableAnim>() != null)
            {
                buttons.transform.GetChild(i).GetComponent<enableAnim>().Disable();
            }
        }
        // Hides the whole group 0.3 seconds later so the closing animations have time to play.
        // Invoke counts scaled time.
        Invoke("EndDisable", 0.3f);
    }
    void EndDisable()
    {
        buttons.SetActive(false);
    }

    public void Play()
    {
        // Order of steps: reset the timer, hide backgrounds, freeze time, build the car, aim the
        // camera, restore time, then show the backgrounds again.
        Timer.time = 0;
        foreach (GameObject obj in background)
        {
            obj.SetActive(false);
        }
        isPlaying = true;
        Time.timeScale = 0;
        Camera.main.GetComponent<SmoothCamera>().offset = new Vector2(2, 1);
        Camera.main.GetComponent<SmoothCamera>().sens = 60;
        // The previous build moved startPoint, so it is reset from temp.
        startPoint = temp;
        // Every spawned part is parented here. The "car" tag lets Restart and SearchSpring find
        // the object later.
        GameObject car = new GameObject("Car");
        car.tag = "car";
        car.transform.position = startPoint;

        Panel.SetActive(false);
        PlayButtons.SetActive(true);

        int search_iter = 0;

        // Row-major copy. With m = 3, ids[4] ends up in spawn_ids[1, 1].
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                spawn_ids[i, j] = ids[search_iter++];
            }
        }
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                // An id k from 1 to 23 spawns prefabs[k - 1] one step of 1.32 to the right. Any
                // other value, including 0, only advances x, so empty slots keep their place in
                // the grid. Every part spawns with identity rotation.
                switch (spawn_ids[i, j])
                {
                    case 1:
                        // detailCount counts only the parts actually spawned.
                        detailCount++;
                        Instantiate(prefabs[0], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 2:
                        detailCount++;
                        Instantiate(prefabs[1], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 3:
                        detailCount++;
                        Instantiate(prefabs[2], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 4:
                        detailCount++;
                        Instantiate(prefabs[3], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 5:
                        detailCount++;
                        Instantiate(prefabs[4], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 6:
                        detailCount++;
                        Instantiate(prefabs[5], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 7:
                        detailCount++;
                        Instantiate(prefabs[6], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 8:
                        detailCount++;
                        Instantiate(prefabs[7], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 9:
                        detailCount++;
                        Instantiate(prefabs[8], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 10:
                        detailCount++;
                        Instantiate(prefabs[9], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 11:
                        detailCount++;
                        Instantiate(prefabs[10], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 12:
                        detailCount++;
                        Instantiate(prefabs[11], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 13:
                        detailCount++;
                        Instantiate(prefabs[12], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 14:
                        detailCount++;
                        Instantiate(prefabs[13], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 15:
                        detailCount++;
                        Instantiate(prefabs[14], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 16:
                        detailCount++;
                        Instantiate(prefabs[15], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 17:
                        detailCount++;
                        Instantiate(prefabs[16], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 18:
                        detailCount++;
                        Instantiate(prefabs[17], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 19:
                        detailCount++;
                        Instantiate(prefabs[18], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 20:
                        detailCount++;
                        Instantiate(prefabs[19], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 21:
                        detailCount++;
                        Instantiate(prefabs[20], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 22:
                        detailCount++;
                        Instantiate(prefabs[21], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    case 23:
                        detailCount++;
                        Instantiate(prefabs[22], startPoint, Quaternion.identity, car.transform);
                        startPoint.x += 1.32f;
                        break;
                    default:
                        startPoint.x += 1.32f;
                        break;
                }
            }
            // At the end of a row, startPoint moves down 1.29, shifts z by 0.001 and rewinds x by
            // the m steps it took. For example, with m = 3 and a start at x = 0, the row ends at
            // 3.96, and subtracting 3.96 brings x back to 0.
            startPoint.y -= 1.29f;
            startPoint.z += 0.001f;
            startPoint.x -= 1.32f * m;
        }
        try
        {
            // The camera follows the last child, which is the last part spawned. If no parts were
            // placed, childCount - 1 is -1 and GetChild throws. The catch then calls Restart, and
            // the rest of Play still runs after it.
            Camera.main.GetComponent<SmoothCamera>().target = car.transform
                .GetChild(car.transform.childCount - 1)
                .gameObject;
            // The zoom animation runs on the SmoothCamera, so Restart's StopAllCoroutines on that
            // component cancels it.
            Camera.main.GetComponent<SmoothCamera>().StartCoroutine(Camera.main.GetComponent<SmoothCamera>()
                        .Animation(playCameraSize));
        }
        catch
        {
            Restart();
        }

        Time.timeScale = 1;
        // Spring processing starts 0.1 s later, and only if some car child is tagged "spring".
        SearchSpring();
        if (firstSpring != null)
        {
            StartCoroutine(StartDetection(0.1f));
        }
        // Snapshot of the car's children, taken after all spawning is done.
        carElements = new GameObject[car.transform.childCount];
        for (int i = 0; i < car.transform.childCount; i++)
        {
            carElements[i] = car.transform.GetChild(i).gameObject;
        }
        foreach (GameObject obj in background)
        {
            obj.SetActive(true);
        }
        // Called last, once the car and all its parts exist.
        PlayButtons.GetComponent<AllGrounded>().Search();
    }

    public void Restart()
    {
        isPause = false;
        soundPlay.playHover = false;
        soundPlay.playHelic = false;
        // Cancels the pending auto-hide and hides any notification at once.
        missionManager.GetComponent<Notifications>().CancelInvoke("Disable");
        missionManager.GetComponent<Notifications>().Disable();
        // Stops the camera zoom animations that Play or MouseTransform started.
        Camera.main.GetComponent<SmoothCamera>().StopAllCoroutines();
        // Clears per-run mission state, so CountDetails missions are judged again on the next Play
        // and fail notices can show again. Missions that removed their component are skipped.
        for (int i = 0; i < missionsList.childCount; i++)
        {
            if (missionsList.GetChild(i).GetComponent<Mission>() != null)
            {
                missionsList.GetChild(i).GetComponent<Mission>().check = false;
                missionsList.GetChild(i).GetComponent<Mission>().isFail = false;
            }
        }
        // Resets every counter Play and the spring logic change, so the next Play starts from
        // zero.
        detailCount = 0;
        foreach (GameObject obj in background)
        {
            obj.GetComponent<ChangeBackground>().ResetBackground();
        }
        isPlaying = false;
        Wheel.rotate = true;
        iterationCount = 0;
        tail = false;
        springCount = 0;
        flyKol = 0;
        spawnKol = 0;
        Camera.main.GetComponent<SmoothCamera>().offset = new Vector2(0, 0);
        Camera.main.GetComponent<SmoothCamera>().sens = 60;
        // The camera goes back to the building view. It stops following the car and targets the
        // object named defaultCameraPosition.
        Camera.main.GetComponent<SmoothCamera>().target = GameObject.Find("defaultCameraPosition");
        startPoint = temp;
        // Destroy takes effect at the end of the frame, so the count in the loop condition still
        // includes these objects while the loop runs.
        GameObject[] cars = GameObject.FindGameObjectsWithTag("car");
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("car").Length; i++)
        {
            Destroy(cars[i]);
        }

        PlayButtons.SetActive(false);
        // Engine state, zoom and the building panel go back to their building-mode values.
        ControlButtons.engineState = 1;
        Camera.main.orthographicSize = 5;
        Panel.SetActive(true);
        Timer.time = 0;
        // After a finished run, the finish flag is cleared and the shade fades out.
        if (Finish.finished)
        {
            Finish.finished = false;
            isPause = false;
            shadow.GetComponent<Animation>().Play("shadowOff");
        }
        Show_Ad.instance.Ad();
    }
    void SearchSpring()
    {
        // Scans the direct children of every "car" object and stops at the first one tagged
        // "spring". If there is none, firstSpring keeps its previous value.
        GameObject[] cars = GameObject.FindGameObjectsWithTag("car");
        for (int j = 0; j < GameObject.FindGameObjectsWithTag("car").Length; j++)
        {
            for (int i = 0; i < cars[j].transform.childCount; i++)
            {
                if (cars[j].transform.GetChild(i).gameObject.tag == "spring")
                {
                    firstSpring = cars[j].transform.GetChild(i).gameObject;
                    return;
                }
            }
        }
        return;
    }

    /// <summary>
    /// Walks a chain of springs linked by ItemDetectionSpring.ropeShooter, and only once
    /// springCount is above 1. At each step where ropeShooter is another spring, that spring loses
    /// its ItemDetectionSpring and LineRenderer, and the walk recurses into it. The walk stops when
    /// the component is missing or a spring points to itself. When ropeShooter is not a spring and
    /// more than one call has been made, firstSpring takes its old connect as ropeShooter and the
    /// last spring's ropeShooter as connect.
    /// </summary>
    void SpringDetection(GameObject spring)
    {
        if (springCount > 1)
        {
            iterationCount++;
            print(iterationCount);
            if (spring.GetComponent<ItemDetectionSpring>() == null ||
                spring.GetComponent<ItemDetectionSpring>().ropeShooter == spring ||
                spring.GetComponent<ItemDetectionSpring>().connect == spring)
            {
                return;
            }
            if (spring.GetComponent<ItemDetectionSpring>().ropeShooter.tag == "spring")
            {
                GameObject next = spring.GetComponent<ItemDetectionSpring>().ropeShooter;
                // Destroy takes effect at the end of the frame, so the recursive call can still
                // read the component on next.
                Destroy(spring.GetComponent<ItemDetectionSpring>().ropeShooter.GetComponent<ItemDetectionSpring>());
                Destroy(spring.GetComponent<ItemDetectionSpring>().ropeShooter.GetComponent<LineRenderer>());
                SpringDetection(next);
            }
            else if (iterationCount > 1)
            {
                // Example chain: first → A → B → X, where X is not a spring. The calls on first
                // (count 1) and A (count 2) recurse. The call on B (count 3) sees X and links
                // first to X. If first points straight at a non-spring, the count is 1 and nothing
                // changes.
                firstSpring.GetComponent<ItemDetectionSpring>().ropeShooter =
                    firstSpring.GetComponent<ItemDetectionSpring>().connect;

                firstSpring.GetComponent<ItemDetectionSpring>().connect =
                    spring.GetComponent<ItemDetectionSpring>().ropeShooter;
                return;
            }
        }
    }

    public void Clear()
    {
        matches = 0;
        // Sends every draggable item in every slot back to its start parent, then zeroes its
        // position relative to that new parent. Setting matches to 0 makes Update hide the
        // buttons.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].transform.childCount > 0)
            {
                for (int j = 0; j < slots[i].transform.childCount; j++)
                {
                    if (slots[i].transform.GetChild(j).GetComponent<DragHandeler>() != null)
                    {
                        Transform item = slots[i].transform.GetChild(j);
                        item.GetComponent<DragHandeler>().toStartParent();
                        item.localPosition = Vector2.zero;
                    }
                }
            }
        }
    }
    System.Collections.IEnumerator StartDetection(float time)
    {
        // WaitForSeconds counts scaled time, and Play has already set timeScale back to 1 before
        // starting this.
        yield return new WaitForSeconds(time);
        SpringDetection(firstSpring);
        StopCoroutine("StartDetection");
    }

    public void PauseEnable()
    {
        // Shows the pause panel with its size animation and fades the shade in.
        pause.SetActive(true);
        pause.GetComponent<enablingSizeAnim>().Enable();
        shadow.SetActive(true);
        shadow.GetComponent<Animation>().Play("shadowOn");
    }

    public void PauseDisabe()
    {
        // Fades the shade out and clears the pause flag.
        shadow.GetComponent<Animation>().Play("shadowOff");
        isPause = false;
    }

    public void PauseRestart()
    {
        isPause = false;
        detailCount = 0;
        Timer.time = 0;
        PauseDisabe();
        loading.SetActive(true);
        // Time.timeScale is global and survives scene loads, so it is reset before the current
        // scene reloads.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void toMenu()
    {
        Time.timeScale = 1;
        loading.SetActive(true);
        SceneManager.LoadScene("Menu");
    }
    public void nextLevel()
    {
        isPause = false;
        loading.SetActive(true);
        // Loads the next scene in build order. LoadScene completes on the next frame, so AdNext
        // still runs in this scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        Show_Ad.instance.AdNext();
    }
}
