/*
 * Exercises the sandbox level editor through simulated mouse input and frame stepping on the Host
 * test harness. Build assembles the scene most tests start from: a camera, a grid with 1.33 by
 * 1.31 cells, a block chooser, an error display and a Placer holding twenty block prefabs. Choose
 * scrolls the chooser to a block id. Stroke sends a press, a drag and a release through Point, and
 * Ids reads back the children of the object named Map. The tests cover drawing, the rectangle,
 * fill and erase tools, the spawn and finish rules, saving and loading, the block inventory, the
 * missions editor, running a level and the sandbox loader.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : SceneTest
{
    /// <summary>
    /// These fields are set by Build, so the inventory test, which skips Build, leaves them unset.
    /// </summary>
    Placer placer;
    IndependenceScrolling choice;
    ErrorCatcher errors;
    GameObject canvas;

    /// <summary>
    /// Makes a prefab block for index id, with a collider of 1.3 that is a little smaller than a
    /// grid cell. Id 18 is tagged spawn, and id 19 is tagged Finish and gets a Finish component;
    /// the spawn and finish tests find these by tag.
    /// </summary>
    static GameObject Block(int id)
    {
        GameObject b = Host.Prefab(new GameObject("Block" + id));
        b.AddComponent<Id>().id = id;
        b.AddComponent<BoxCollider2D>().size = new Vector2(1.3f, 1.3f);
        b.tag = id == 18 ? "spawn" : id == 19 ? "Finish" : "Untagged";
        if (id == 19) b.AddComponent<Finish>();
        return b;
    }

    /// <summary>
    /// Fills the scene that each editor test starts from, then runs one frame so the components
    /// start up before the test acts.
    /// </summary>
    void Build()
    {
        // The level name is the prefix of every PlayerPrefs key and file path the tests check,
        // such as 7]Bridgespawner and 7]Bridge.level.
        SavingSandboxLevel.levelName = "7]Bridge";
        GameObject cam = Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject grid = Obj("Grid", null, typeof(Grid));
        // The cell size fields are private, so reflection writes them. Test positions are
        // multiples of these sizes: for example, 4 cells across is 5.32 and 3 cells up is 3.93.
        typeof(Grid).GetField("xSize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid.GetComponent<Grid>(), 1.33f);
        typeof(Grid).GetField("ySize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid.GetComponent<Grid>(), 1.31f);
        GameObject background = Obj("Background", null, typeof(BoxCollider2D));
        background.layer = 14;
        background.transform.position = new Vector3(0, 0, 1);
        background.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        GameObject pan = Host.Prefab(new GameObject("Pan", typeof(RectTransform)));
        ((RectTransform)pan.transform).sizeDelta = new Vector2(100, 100);
        // The object stays inactive while IndependenceScrolling is added and filled, because Unity
        // runs Awake and OnEnable only once it is activated, so they see the fields already set.
        GameObject content = Obj("Blocks", null);
        content.SetActive(false);
        choice = content.AddComponent<IndependenceScrolling>();
        // Twenty pans 100 wide with an offset of 1 give a pitch of 101 units per pan, and Choose
        // depends on that pitch.
        choice.panPrefab = Enumerable.Repeat(pan, 20).ToArray();
        choice.panOffset = 1;
        choice.scrollRect = Obj("Scroll", null, typeof(ScrollRect)).GetComponent<ScrollRect>();
        content.SetActive(true);
        canvas = Obj("Canvas", null);
        Obj("Loading", canvas.transform).SetActive(false);
        errors = Obj("Error_manager", null, typeof(ErrorCatcher)).GetComponent<ErrorCatcher>();
        errors.error = Obj("Error", null);
        Obj("errortext", errors.error.transform, typeof(Text));
        // Uses the same inactive-then-activate order as the chooser, so Placer starts with its
        // block prefabs and five tool slots already filled.
        GameObject tools = Obj("Placer", null);
        tools.SetActive(false);
        placer = tools.AddComponent<Placer>();
        placer.blocks = Enumerable.Range(0, 20).Select(Block).ToArray();
        // Each tool is a Tool object with an Image child; .parent steps back from the Image to the
        // Tool transform that goes into the array.
        placer.tools = Enumerable.Range(0, 5).Select(i => Obj("Image", Obj("Tool" + i, tools.transform).transform).transform.parent).ToArray();
        tools.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Moves the content 101 units per pan, so id 3 gives x -303, then runs a frame so the chooser
    /// can select that pan.
    /// </summary>
    void Choose(int id)
    {
        ((RectTransform)choice.transform).anchoredPosition = new Vector2(-101 * id, 0);
        Host.Frame();
    }

    /// <summary>
    /// Turns grid-space coordinates into a mouse position at 108 pixels per unit from (960, 540);
    /// for example, (1.4, 0) becomes (1111.2, 540).
    /// </summary>
    static void Point(float x, float y) => Host.mousePosition = new Vector3(960 + x * 108, 540 + y * 108);

    /// <summary>
    /// Presses at the first point for one frame with a button-down event, moves through each later
    /// point one frame at a time, then releases and runs two more frames before the caller asserts.
    /// A single point makes a click, and at least one point is needed.
    /// </summary>
    static void Stroke(params Vector2[] points)
    {
        Point(points[0].x, points[0].y);
        Host.mouseButtons[0] = true;
        Host.mouseButtonsDown.Add(0);
        Host.Frame();
        foreach (Vector2 p in points.Skip(1)) { Point(p.x, p.y); Host.Frame(); }
        Host.mouseButtons[0] = false;
        Host.mouseButtonsUp.Add(0);
        Host.Frames(2);
    }

    /// <summary>
    /// Finds Map by name on each read, so it reflects blocks added or removed since the last call.
    /// </summary>
    static Transform Map => GameObject.Find("Map").transform;
    /// <summary>
    /// Lists ids in Map's child order, which is the order the assertions compare against.
    /// </summary>
    static int[] Ids => Map.Cast<Transform>().Select(t => t.GetComponent<Id>().id).ToArray();

    [Fact]
    public void DrawingPlacesBlocksOnTheGridAndUndoTakesThemAway()
    {
        Build();
        Choose(1);
        // The drag from (0.1, 0.1) to (1.4, 0) covers two cells, so two id 1 blocks are expected,
        // the second snapped to x 1.33 rather than 1.4.
        Stroke(new Vector2(0.1f, 0.1f), new Vector2(1.4f, 0));
        Assert.Equal(new[] { 1, 1 }, Ids);
        Assert.Equal(new Vector3(1.33f, 0, 0), Map.GetChild(1).position);
        Choose(2);
        // Drawing id 2 on the occupied origin cell keeps the count at two; the id 1 block that was
        // there is expected to be gone, with the new block listed last.
        Stroke(new Vector2(0, 0));
        Assert.Equal(new[] { 1, 2 }, Ids);
        // Cancel is expected to take away only the id 2 block, without bringing back the id 1
        // block it replaced, so one block remains.
        placer.Cancel();
        Host.Frame();
        Assert.Equal(new[] { 1 }, Ids);
    }

    [Fact]
    public void RectangleFillAndErasingTools()
    {
        Build();
        Choose(3);
        placer.ChangeOption("rectangle");
        // The rectangle from (0, 0) to (5.32, 3.93) spans cells 0 to 4 across and 0 to 3 up: 5 by
        // 4 gives 20 blocks.
        Stroke(new Vector2(0, 0), new Vector2(5.32f, 3.93f));
        Assert.Equal(20, Ids.Length);
        // Dragged toward negative x, this covers cells -1 to -4 across and -3 to -2 up: 4 by 2
        // adds 8, for 28 in all.
        Stroke(new Vector2(-1.33f, -3.93f), new Vector2(-5.32f, -2.62f));
        Assert.Equal(28, Ids.Length);

        placer.ChangeOption("erase");
        // Erasing along row 1 over cells 1 and 2 removes two blocks, leaving 26.
        Stroke(new Vector2(1.33f, 1.31f), new Vector2(2.66f, 1.31f));
        Host.Frame();
        Assert.Equal(26, Ids.Length);

        // The option is set before id 4 is chosen. Clicking one emptied cell is expected to fill
        // both holes with id 4 over a few frames, bringing the count back to 28.
        placer.ChangeOption("fill");
        Choose(4);
        Stroke(new Vector2(1.33f, 1.31f));
        Host.Frames(3);
        Assert.Equal(2, Ids.Count(i => i == 4));
        Assert.Equal(28, Ids.Length);
        // Cancel is expected to undo the whole fill at once, returning to 26.
        placer.Cancel();
        Host.Frame();
        Assert.Equal(26, Ids.Length);

        placer.ChangeOption("eraserec");
        // The erase rectangle over cells 3 to 4 across and 0 to 1 up removes 4 blocks, leaving 22.
        Stroke(new Vector2(3.99f, 0), new Vector2(5.32f, 1.31f));
        Host.Frame();
        Assert.Equal(22, Ids.Length);
    }

    [Fact]
    public void OneSpawnAndOneFinishWithTheirKeys()
    {
        Build();
        // With the rectangle tool, a single-point stroke places one block.
        placer.ChangeOption("rectangle");
        Choose(18);
        // A second spawn at x 5.32 is expected to replace the first, so one object tagged spawn
        // remains, at the later position.
        Stroke(new Vector2(0, 0));
        Stroke(new Vector2(5.32f, 0));
        Choose(19);
        // The expected finish position is written from 10.64, which is eight cells, shifted by
        // -3.66 in x, with y 4.71.
        Stroke(new Vector2(10, 0));
        Host.Frame();
        Assert.Single(GameObject.FindGameObjectsWithTag("spawn"));
        Assert.Equal(new Vector3(5.32f, 0, 0), GameObject.FindGameObjectWithTag("spawn").transform.position);
        Assert.Equal(new Vector3(10.64f - 3.66f, 4.71f, 0), GameObject.FindGameObjectWithTag("Finish").transform.position);
        // Placing the spawn and the finish is expected to store keys made from the level name plus
        // spawner and finish. Erasing the spawn removes its key.
        Assert.True(PlayerPrefs.HasKey("7]Bridgespawner") && PlayerPrefs.HasKey("7]Bridgefinish"));
        placer.ChangeOption("erase");
        Stroke(new Vector2(5.32f, 0));
        Assert.False(PlayerPrefs.HasKey("7]Bridgespawner"));
    }

    /// <summary>
    /// Sets the prefab list and loadLevel before SavingSandboxLevel starts, using the same
    /// inactive-then-activate order as Build.
    /// </summary>
    SavingSandboxLevel Saver(bool load)
    {
        GameObject go = Obj("Saver", null);
        go.SetActive(false);
        var saver = go.AddComponent<SavingSandboxLevel>();
        saver.blocksPrefabs = placer.blocks;
        saver.loadLevel = load;
        go.SetActive(true);
        return saver;
    }

    [Fact]
    public void ALevelIsSavedAsJsonLinesAndLoadedBack()
    {
        Build();
        Choose(2);
        // Two id 2 blocks at x 0 and 1.33 plus a spawn at 5.32 make three saved entries.
        Stroke(new Vector2(0, 0), new Vector2(1.33f, 0));
        Choose(18);
        Stroke(new Vector2(5.32f, 0));
        SavingSandboxLevel saver = Saver(false);
        // SaveAll is expected to show Loading at once and to hide it within 0.2 seconds, after the
        // file is written.
        saver.SaveAll();
        Assert.True(canvas.transform.Find("Loading").gameObject.activeSelf);
        Host.Seconds(0.2f);
        string path = Application.persistentDataPath + "/7]Bridge.level";
        // The file holds one JSON object per line; the second line is the block at x 1.33 with id
        // 2.
        Assert.Equal("{\"p\":{\"x\":1.33,\"y\":0},\"id\":2}", File.ReadAllLines(path)[1]);
        Assert.False(canvas.transform.Find("Loading").gameObject.activeSelf);

        // DestroyAll is expected to clear Map and the spawner key. Load then puts back both blocks
        // and the spawn in saved order and restores the key.
        saver.DestroyAll();
        Host.Seconds(0.2f);
        Assert.Empty(Ids);
        Assert.False(PlayerPrefs.HasKey("7]Bridgespawner"));
        saver.Load();
        Host.Frame();
        Assert.Equal(new[] { 2, 2, 18 }, Ids);
        Assert.True(PlayerPrefs.HasKey("7]Bridgespawner"));
    }

    [Fact]
    public void TheBlockInventoryIsKeptBetween0And45()
    {
        // There is no Build here; only the level name is set, because the .blocks path depends on
        // it.
        SavingSandboxLevel.levelName = "7]Bridge";
        var manager = Obj("Blocks_manager", null, typeof(Blocks_manager)).GetComponent<Blocks_manager>();
        string path = Application.persistentDataPath + "/7]Bridge.blocks";
        // Creating Blocks_manager on its own is expected to write a .blocks file with the two
        // starting counts: id 1 with 3 and id 2 with 2.
        Assert.Equal(new[] { "{\"id\":1,\"count\":3}", "{\"id\":2,\"count\":2}" }, File.ReadAllLines(path));
        GameObject go = Obj("Wheels", null, typeof(Id));
        go.GetComponent<Id>().id = 2;
        // The UiBlock shares id 2 through the Wheels object's Id, so after a frame its text shows
        // that count.
        var ui = go.AddComponent<UiBlock>();
        ui.text = Obj("Count", go.transform, typeof(Text)).GetComponent<Text>();
        Host.Frame();
        Assert.Equal("2", ui.text.text);
        // Fifty adds from 2 stop at 45, and fifty removes stop at 0. At 0 the count text is hidden
        // and the file line for id 2 is rewritten with count 0.
        for (int i = 0; i < 50; i++) ui.Add();
        Assert.Equal(45, manager.blocks[2]);
        for (int i = 0; i < 50; i++) ui.Remove();
        Assert.Equal(0, manager.blocks[2]);
        Assert.False(ui.text.gameObject.activeSelf);
        Assert.Equal("{\"id\":2,\"count\":0}", File.ReadAllLines(path)[1]);
    }

    /// <summary>
    /// Builds the missions editor. Array is added while the object is inactive, along with a
    /// Mission prefab whose first child carries the Text, a type Dropdown and a value InputField.
    /// The load flag goes to loadMissions, and one frame runs after activation.
    /// </summary>
    Array Missions(bool load)
    {
        GameObject go = Obj("Missions", null, typeof(Notifications));
        go.SetActive(false);
        var missions = go.AddComponent<Array>();
        missions.missionsSpawn = Obj("Missions_list", null).transform;
        missions.mission = Host.Prefab(new GameObject("Mission"));
        missions.mission.AddComponent<Mission>();
        new GameObject("text").transform.SetParent(missions.mission.transform);
        missions.mission.transform.GetChild(0).gameObject.AddComponent<Text>();
        missions.typeMission = Obj("Type", null, typeof(Dropdown)).GetComponent<Dropdown>();
        missions.value = Obj("Value", null, typeof(InputField)).GetComponent<InputField>();
        missions.loadMissions = load;
        go.SetActive(true);
        Host.Frame();
        return missions;
    }

    /// <summary>
    /// Reads missionText from each Mission under the list, in child order.
    /// </summary>
    static string[] Texts(Array a) => a.missionsSpawn.Cast<Transform>().Select(t => t.GetComponent<Mission>().missionText).ToArray();

    [Fact]
    public void TheMissionsEditorWritesTextsRefusesRepeatsAndSaves()
    {
        Build();
        Array missions = Missions(false);
        // With the value field still empty, Create(0) is expected to show the invalid-value
        // message.
        missions.Create(0);
        Assert.Equal("Please enter a valid value.", errors.error.transform.Find("errortext").GetComponent<Text>().text);
        (int type, string value)[] entries = { (0, "65"), (1, "3"), (2, "3"), (0, "30") };
        // Each entry sets the type and value before Create. The value 65 becomes "Win < 01:05
        // minutes", which is 1 minute 5 seconds. The second time mission, 30, is refused, so three
        // texts remain.
        foreach (var e in entries)
        {
            missions.typeMission.value = e.type;
            missions.value.text = e.value;
            missions.Create(e.type);
        }
        Assert.Equal(new[] { "Win < 01:05 minutes", "Details count < 4", "Collect 3 bonuses" }, Texts(missions));
        Assert.Equal("You have already added such a time mission.", errors.error.transform.Find("errortext").GetComponent<Text>().text);
        // The .miss file gets one line per mission: three lines, then two after Delete.
        Assert.Equal(3, File.ReadAllLines(Application.persistentDataPath + "/7]Bridge.miss").Length);
        missions.Delete();
        Assert.Equal(2, File.ReadAllLines(Application.persistentDataPath + "/7]Bridge.miss").Length);
        missions.value.text = "20";
        missions.typeMission.value = 2;
        // A new bonuses mission with value 20 is expected as the third text after the delete.
        missions.Create(2);
        Assert.Equal("Collect 20 bonuses", Texts(missions)[2]);
    }

    [Fact]
    public void RunningNeedsSpawnAndFinishThenSavesAndOpensTheLoader()
    {
        Build();
        // The saved camera keys are expected to move the main camera to (4, 2, 0) when SandboxPlay
        // starts. The test then puts the camera back where Build had it.
        PlayerPrefs.SetFloat("7]Bridgecamerax", 4);
        PlayerPrefs.SetFloat("7]Bridgecameray", 2);
        Obj("Ads", null, typeof(Show_Ad));
        GameObject go = Obj("Play", null);
        go.SetActive(false);
        var play = go.AddComponent<SandboxPlay>();
        play.saver = Saver(false);
        play.loading = Obj("Loading", null);
        go.SetActive(true);
        Assert.Equal(new Vector3(4, 2, 0), Camera.main.transform.position);
        Camera.main.transform.position = new Vector3(0, 0, -10);
        Text message = errors.error.transform.Find("errortext").GetComponent<Text>();
        // LoadLevel is expected to refuse first with no spawn and finish, then with only a finish,
        // naming what is missing each time.
        play.LoadLevel();
        Assert.Equal("Running is impossible without spawn and finish.", message.text);
        placer.ChangeOption("rectangle");
        Choose(19);
        Stroke(new Vector2(10, 0));
        play.LoadLevel();
        Assert.Equal("Running is impossible without spawn.", message.text);
        Choose(18);
        Stroke(new Vector2(0, 0));
        // With both present, the level is saved and sandboxloader becomes the active scene. The
        // .level file then holds two lines, the spawn and the finish.
        play.LoadLevel();
        Host.Frame();
        Assert.Equal("sandboxloader", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(2, File.ReadAllLines(Application.persistentDataPath + "/7]Bridge.level").Length);
    }

    [Fact]
    public void TheLoaderSetsUpASavedSandboxLevelForPlay()
    {
        Build();
        // Writes a level with a spawn at the origin, a finish at x 20 and one id 3 block one row
        // down, plus one bonuses mission with value 1.
        string level = Application.persistentDataPath + "/7]Bridge";
        File.WriteAllLines(level + ".level", new[] { "{\"p\":{\"x\":0,\"y\":0},\"id\":18}", "{\"p\":{\"x\":20,\"y\":0},\"id\":19}", "{\"p\":{\"x\":0,\"y\":-1.31},\"id\":3}" });
        File.WriteAllLines(level + ".miss", new[] { "{\"missionType\":2,\"value\":1}" });
        // The Scene object stays inactive until SavingSandboxLevel, SandboxManager and
        // Blocks_manager are all filled; then one SetActive starts them together.
        GameObject scene = Obj("Scene", null);
        scene.SetActive(false);
        SavingSandboxLevel saver = scene.AddComponent<SavingSandboxLevel>();
        saver.blocksPrefabs = placer.blocks;
        saver.loadLevel = true;
        Transform cameraPoint = Obj("defaultCameraPosition", scene.transform).transform;
        Massive mas = Obj("Canvas", scene.transform).AddComponent<Massive>();
        mas.background = new GameObject[0];
        var manager = scene.AddComponent<SandboxManager>();
        manager.defaultCameraPos = cameraPoint;
        manager.mas = mas;
        manager.countDown = Obj("Count", scene.transform, typeof(Text)).GetComponent<Text>();
        manager.levelLabel = Obj("Label", scene.transform, typeof(Text)).GetComponent<Text>();
        var inventory = Obj("Blocks_manager", scene.transform).AddComponent<Blocks_manager>();
        inventory.isLoad = true;
        // The test expects three children under the first holder and two under the second, with
        // the second holder's first child having id 2.
        inventory.instBlocks = new[] { placer.blocks[2], placer.blocks[1] };
        inventory.slots = new[] { Obj("Holder0", scene.transform), Obj("Holder1", scene.transform) };
        scene.SetActive(true);
        Array missions = Missions(true);

        // Only the id 3 block is expected under Map. The finish becomes a root object named
        // finish, wired to the manager's countdown text.
        Assert.Equal(new[] { 3 }, Ids);
        GameObject finish = GameObject.Find("finish");
        Assert.Null(finish.transform.parent);
        Assert.Same(manager.countDown, finish.GetComponent<Finish>().count);
        Assert.Equal(new Vector3(0, 1.32f, 0), cameraPoint.position);
        Assert.Equal(new Vector3(-4.25f, 5.07f, 0), (Vector3)mas.temp);
        Assert.Equal("Level Bridge", manager.levelLabel.text);
        Assert.Equal(new[] { 3, 2 }, inventory.slots.Select(h => h.transform.childCount));
        Assert.Equal(2, inventory.slots[1].transform.GetChild(0).GetComponent<Id>().id);
        Assert.Equal(new[] { "Collect 1 bonuses" }, Texts(missions));

        // A fresh inactive Loading object is put under the canvas before LoadSandbox, which is
        // expected to make Menu the active scene after one frame.
        Obj("Loading", canvas.transform).SetActive(false);
        manager.LoadSandbox("Menu");
        Host.Frame();
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
