/*
 * The host's part for a level scene, as the Unity editor would have saved it: the objects, their
 * components and Inspector fields. Roots are built inactive and switched on together, so every
 * Awake sees its fields set, as after a scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelScene
{
    /// <summary>
    /// Objects made with no parent, in the order Make was called. Open switches on only these, so a
    /// child hidden with SetActive(false) during Build stays hidden afterwards.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    public GameObject canvas, panel, playButtons, buttons, holder, finish, clearLevel, shadow, camera, missionManager;
    public Massive massive;
    public Text count;
    public Slot[] slots;
    public List<GameObject> parts = new List<GameObject>();
    public GameObject partPrefab;

    /// <summary>A new object under parent (or a new inactive root), with its components.</summary>
    public GameObject Make(string name, Transform parent, params Type[] components)
    {
        // Every object, UI or not, gets a RectTransform as its transform.
        var go = new GameObject(name, typeof(RectTransform));
        // A root is switched off before its components are added, and every child sits under such
        // a root, so no Awake runs until Open. SetParent with false keeps the child's local
        // position, not its world one.
        if (parent == null) { go.SetActive(false); roots.Add(go); }
        else go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>Switches the roots on, as a scene load does.</summary>
    public void Open() { foreach (GameObject r in roots) r.SetActive(true); }

    /// <summary>
    /// Reuses an Animation already on the object, or adds one, and registers each name with an
    /// empty clip: Animated(go, "show", "hide") makes go answer to both names. It returns the same
    /// object so calls can be chained.
    /// </summary>
    public static GameObject Animated(GameObject go, params string[] clips)
    {
        var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string clip in clips) animation.AddClip(new AnimationClip(), clip);
        return go;
    }

    /// <summary>A box part prefab: a body, a box collider, tag box and ItemDetection.</summary>
    public static GameObject BoxPrefab(string name)
    {
        // Host.Prefab is called before the components are added, as it requires, so the prefab
        // stays out of the scene and only copies made from it by Instantiate run.
        GameObject p = Host.Prefab(new GameObject(name));
        p.tag = "box";
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<BoxCollider2D>().size = new Vector2(1.3f, 1.3f);
        p.AddComponent<ItemDetection>();
        return p;
    }

    /// <summary>A level with an n by m grid and a holder of parts with id 1.</summary>
    public static LevelScene Build(int n = 2, int m = 3, int partCount = 3)
    {
        // With the defaults, n = 2 and m = 3 make six slots, and partCount = 3 makes three parts.
        var s = new LevelScene();
        // Open switches the roots on in the order they are made here, SlotEffect first and finish
        // last.
        s.Make("SlotEffect", null, typeof(AudioSource));
        s.Make("vfxPlayer", null, typeof(vfxPlayer));
        s.Make("Ads", null, typeof(Show_Ad));
        s.missionManager = s.Make("MissionManager", null, typeof(Notifications));
        // The Notification object, with its three Text children, becomes
        // Notifications.notification.
        GameObject note = s.Make("Notification", s.missionManager.transform);
        s.Make("Complete", note.transform, typeof(Text));
        s.Make("Fail", note.transform, typeof(Text));
        s.Make("text", note.transform, typeof(Text));
        s.missionManager.GetComponent<Notifications>().notification = note.transform;
        s.missionManager.GetComponent<Notifications>().timeNot = 2;

        // Tagged MainCamera, the tag Unity's Camera.main looks for. The clamp corners at ±100
        // reach far past the finish at x = 30.
        s.camera = s.Make("Main Camera", null, typeof(Camera), typeof(SmoothCamera));
        s.camera.tag = "MainCamera";
        s.camera.transform.position = new Vector3(0, 0, -10);
        var smooth = s.camera.GetComponent<SmoothCamera>();
        smooth.clampPositionBottomLeft = new Vector2(-100, -100);
        smooth.clampPositionTopRight = new Vector2(100, 100);
        // A bare marker at the camera's start position, with the same z = -10.
        s.Make("defaultCameraPosition", null).transform.position = new Vector3(0, 0, -10);

        s.canvas = s.Make("Canvas", null, typeof(Massive));
        Transform c = s.canvas.transform;
        s.panel = s.Make("Panel", c);
        // PlayButtons and its Gas and Drag children are made and then hidden. It is not a root, so
        // Open leaves it hidden.
        s.playButtons = s.Make("PlayButtons", c, typeof(AllGrounded), typeof(AudioSource));
        s.Make("Gas", s.playButtons.transform, typeof(ClickScript));
        s.Make("Drag", s.playButtons.transform, typeof(ClickScript));
        s.playButtons.SetActive(false);
        s.buttons = s.Make("Buttons", c);
        // The Play button's Animation answers to the clip names show and hide, and enableAnim.anim
        // gets the same two names.
        var play = Animated(s.Make("Play", s.buttons.transform, typeof(enableAnim)), "show", "hide");
        play.GetComponent<enableAnim>().anim = new[] { "show", "hide" };
        s.buttons.SetActive(false);
        s.shadow = Animated(s.Make("Shadow", c), "shadowOn", "shadowOff");
        s.shadow.SetActive(false);
        s.clearLevel = s.Make("LevelCleared", c, typeof(enablingSizeAnim));
        s.clearLevel.GetComponent<enablingSizeAnim>().toScale = Vector2.one;
        s.clearLevel.SetActive(false);
        // count holds the Text component, and the countdown clip goes on the same object, which
        // starts hidden.
        s.count = Animated(s.Make("Count", c, typeof(Text)), "countdown").GetComponent<Text>();
        s.count.gameObject.SetActive(false);
        GameObject missions = s.Make("Missions_list", c);

        GameObject grid = s.Make("Grid", s.panel.transform);
        // Slot i sits in column i % m and row i / m, 100 units apart, and gets number i + 1: with
        // m = 3, slot 4 goes to (100, -100) with number 5.
        s.slots = new Slot[n * m];
        for (int i = 0; i < n * m; i++)
        {
            s.slots[i] = s.Make("Slot" + i, grid.transform, typeof(Slot)).GetComponent<Slot>();
            s.slots[i].number = i + 1;
            s.slots[i].transform.localPosition = new Vector3(100 * (i % m), -100 * (i / m));
        }
        s.holder = s.Make("Holder", s.panel.transform);
        s.holder.transform.localPosition = new Vector3(-300, 0);
        for (int i = 0; i < partCount; i++)
        {
            // Each part is a child of Holder with CanvasGroup and DragHandeler. parts keeps them
            // in the order made, which is the order Program drags them in.
            GameObject part = s.Make("Part", s.holder.transform, typeof(Id), typeof(CanvasGroup), typeof(DragHandeler));
            part.GetComponent<Id>().id = 1;
            s.parts.Add(part);
        }
        s.Make("Text", s.holder.transform, typeof(Text));
        s.holder.AddComponent<ChangeSlot>();

        // finish is a root outside the canvas: a trigger collider at x = 30 whose Finish gets the
        // countdown text, the shadow and the level-cleared panel.
        s.finish = s.Make("finish", null, typeof(BoxCollider2D), typeof(Finish));
        s.finish.transform.position = new Vector3(30, 0);
        s.finish.GetComponent<BoxCollider2D>().isTrigger = true;
        var fin = s.finish.GetComponent<Finish>();
        fin.count = s.count;
        fin.shadow = s.shadow;
        fin.clearLevel = s.clearLevel;

        s.partPrefab = BoxPrefab("Box");
        s.massive = s.canvas.GetComponent<Massive>();
        s.massive.n = n;
        s.massive.m = m;
        // massive.slots keeps the order of slots, so entry i is the slot numbered i + 1.
        s.massive.slots = System.Array.ConvertAll(s.slots, x => x.gameObject);
        s.massive.prefabs = new[] { s.partPrefab };
        s.massive.startPoint = new Vector3(0, 5);
        // An empty array, not null, for background.
        s.massive.background = new GameObject[0];
        s.massive.Panel = s.panel;
        s.massive.PlayButtons = s.playButtons;
        s.massive.buttons = s.buttons;
        s.massive.shadow = s.shadow;
        // Pause and Loading are made only here, under the canvas, and both start hidden.
        s.massive.pause = s.Make("Pause", c, typeof(enablingSizeAnim));
        s.massive.pause.SetActive(false);
        s.massive.loading = s.Make("Loading", c);
        s.massive.loading.SetActive(false);
        s.massive.missionManager = s.missionManager;
        s.massive.missionsList = missions.transform;
        s.Open();
        return s;
    }

    /// <summary>Drags an object onto a drop target as the EventSystem would: begin, drag, drop, end.</summary>
    public static void Drag(GameObject item, GameObject target)
    {
        // The pointer event and the host's mouse both sit at the target's world position, so code
        // reading either one sees the drop point.
        var data = new PointerEventData(EventSystem.current) { position = target.transform.position };
        Host.mousePosition = target.transform.position;
        var handler = item.GetComponent<DragHandeler>();
        // The handler gets begin and then two drags at the same point. The target's OnDrop comes
        // next and OnEndDrag last, the order Unity's EventSystem uses for a drop. A target without
        // an IDropHandler gets no drop, and the drag still ends.
        handler.OnBeginDrag(data);
        handler.OnDrag(data);
        handler.OnDrag(data);
        target.GetComponent<IDropHandler>()?.OnDrop(data);
        handler.OnEndDrag(data);
    }
}
