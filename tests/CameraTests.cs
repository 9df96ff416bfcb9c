/*
 * Checks the camera controls: mouse-wheel zoom, a two-finger pinch, dragging into search mode, the
 * wide-screen intro pan, slider zoom and the virtual joystick. Build sets the static flags the
 * camera scripts read (Massive.isPlaying and isPause, SmoothCamera.search, CameraHandler.maxSize),
 * then makes a MainCamera-tagged camera of size 10 with SmoothCamera clamped to ±20, CameraHandler
 * and a disabled MouseTransform. Input reaches the scripts through Host's fields (scrollWheel,
 * touches, mouse buttons and position), and each step of a test is one or more Host frames
 * followed by asserts on the camera's size and position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CameraTests : SceneTest
{
    Camera cam;

    /// <summary>
    /// The statics are set before the camera is made, so its components start with this test's
    /// values.
    /// </summary>
    void Build(bool playing)
    {
        Massive.isPlaying = playing;
        Massive.isPause = false;
        SmoothCamera.search = false;
        CameraHandler.maxSize = 23;
        GameObject go = Obj("Main Camera", null);
        // Inactive while the components are added and configured, so none starts half set up.
        go.SetActive(false);
        go.tag = "MainCamera";
        cam = go.AddComponent<Camera>();
        cam.orthographicSize = 10;
        var smooth = go.AddComponent<SmoothCamera>();
        smooth.isSandbox = true;
        smooth.clampPositionBottomLeft = new Vector2(-20, -20);
        smooth.clampPositionTopRight = new Vector2(20, 20);
        go.AddComponent<CameraHandler>();
        go.AddComponent<MouseTransform>().enabled = false;
        go.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// A touch that moved by the given delta this frame, over 0.02 s.
    /// </summary>
    static Touch Finger(Vector2 at, Vector2 moved) =>
        new Touch { phase = TouchPhase.Moved, position = at, deltaPosition = moved, deltaTime = 0.02f };

    [Fact]
    public void TheWheelZoomsOnlyWhilePlayingOrSearching()
    {
        Build(false);
        // Not playing and not searching, so a wheel step leaves the size at 10.
        Host.scrollWheel = -1;
        Host.Frame();
        Assert.Equal(10f, cam.orthographicSize);

        Massive.isPlaying = true;
        cam.transform.position = new Vector3(-20, 0, -10);
        Host.scrollWheel = -1;
        // Playing: one step out takes the size from 10 to 11 and the camera from x = -20 to x =
        // -1.
        Host.Frame();
        Assert.Equal(11f, cam.orthographicSize);
        Assert.Equal(new Vector3(-1, 0, -10), cam.transform.position);
        // At one unit per step, twenty steps in would take 11 below zero; the size is expected to
        // stop at 8.
        for (int i = 0; i < 20; i++) { Host.scrollWheel = 1; Host.Frame(); }
        Assert.Equal(8f, cam.orthographicSize);
    }

    [Fact]
    public void APinchZoomsInAndOut()
    {
        Build(true);
        // Fingers at x = ±100 that each moved 10 outward were 180 apart and are now 200: the pinch
        // opens and the size falls from 10 to 8.
        Host.touches.Add(Finger(new Vector2(100, 0), new Vector2(10, 0)));
        Host.touches.Add(Finger(new Vector2(-100, 0), new Vector2(-10, 0)));
        Host.Frame();
        Assert.Equal(8f, cam.orthographicSize);
        Assert.False(cam.GetComponent<MouseTransform>().enabled);

        // Now each moved 10 inward, from 220 apart to 200: the size rises from 8 to 12.
        Host.touches[0] = Finger(new Vector2(100, 0), new Vector2(-10, 0));
        Host.touches[1] = Finger(new Vector2(-100, 0), new Vector2(10, 0));
        Host.Frame();
        Assert.Equal(12f, cam.orthographicSize);

        // With no touches and search on, MouseTransform is expected to be enabled again; it stayed
        // off during the pinch.
        Host.touches.Clear();
        SmoothCamera.search = true;
        Host.Frame();
        Assert.True(cam.GetComponent<MouseTransform>().enabled);
    }

    [Fact]
    public void DraggingStartsSearchModeAndMovesTheCamera()
    {
        LevelScene level = ReadyLevel();
        var drag = level.camera.AddComponent<MouseTransform>();
        Host.Frame();
        Camera main = Camera.main;
        Vector3 start = main.transform.position;
        Host.mouseButtons[0] = true;
        Host.mousePosition = new Vector3(960, 540);
        // A moved touch together with the held button starts the drag, which is expected to switch
        // on search mode and set maxSize to 28.
        Host.touches.Add(new Touch { phase = TouchPhase.Moved });
        Host.Frame();
        Assert.True(SmoothCamera.search);
        Assert.Equal(28f, CameraHandler.maxSize);
        Host.mousePosition = new Vector3(860, 540);
        Host.Frame();
        // Moving the mouse 100 px left moves the camera right by 100 × 2 × orthographicSize / 1080
        // world units, the stub Camera's units per pixel for a 1080-pixel screen height; at size 5
        // that is about 0.926.
        Assert.Equal(start.x + 100 * 2 * main.orthographicSize / 1080, main.transform.position.x, 3);

        // Re-enabling the drag at size 5 is expected to make the camera zoom out again over the
        // next five frames.
        drag.enabled = false;
        main.orthographicSize = 5;
        drag.enabled = true;
        Host.Frames(5);
        Assert.True(main.orthographicSize > 5);
    }

    [Fact]
    public void OnAWideScreenTheIntroPansToTheRaisedPointAndStopsWhenItEnds()
    {
        // Set before the level is built, so the scene sees a wide screen.
        Host.screenWidth = 2340;
        LevelScene level = LevelScene.Build();
        level.Make("Missions", level.canvas.transform, typeof(enablingSizeAnim));
        Host.Frame();
        // Frames run until the panel appears, at most 1000, which ends the intro; the default
        // camera point is then expected at y = 0.31.
        for (int i = 0; i < 1000 && !level.panel.activeSelf; i++) Host.Frame();
        Assert.Equal(new Vector3(0, 0.31f, -10), GameObject.Find("defaultCameraPosition").transform.position);
        level.camera.transform.position = new Vector3(5, 5, -10);
        // Once the intro has ended, nothing moves the camera back: the position set by hand is
        // kept.
        Host.Frames(3);
        Assert.Equal(new Vector3(5, 5, -10), level.camera.transform.position);
    }

    [Fact]
    public void TheSliderSetsTheZoom()
    {
        Build(false);
        GameObject go = Obj("Zoom", null, typeof(Slider));
        go.SetActive(false);
        // The slider is wired and set to 0.5 while inactive; one frame later the size is expected
        // at 19.95.
        var zoom = go.AddComponent<SliderZoom>();
        zoom.slider = go.GetComponent<Slider>();
        zoom.slider.value = 0.5f;
        go.SetActive(true);
        Host.Frame();
        Assert.Equal(19.95f, cam.orthographicSize, 3);
    }

    [Fact]
    public void TheJoystickMovesTheCameraAndPushesThePlayer()
    {
        Build(false);
        GameObject stick = Obj("Joystick", null, typeof(VirtualJoystick));
        ((RectTransform)stick.transform).sizeDelta = new Vector2(200, 200);
        stick.transform.position = new Vector3(100, 100);
        var joystick = stick.GetComponent<VirtualJoystick>();
        cam.gameObject.SetActive(false);
        // CameraMove is added while the camera is inactive, so it has the joystick before it
        // starts.
        cam.gameObject.AddComponent<CameraMove>().joystick = joystick;
        cam.gameObject.SetActive(true);
        GameObject player = Obj("Player", null, typeof(Rigidbody));
        player.SetActive(false);
        player.AddComponent<PlayerMovement>().joystick = joystick;
        player.SetActive(true);
        Host.Frame();

        // The stick is 200 px wide and placed at (100, 100), so an offset counts in units of half
        // its size, 100 px: 300 px right would be 3 and is clamped to a direction of (1, 0, 0).
        joystick.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(400, 100) });
        Assert.Equal(new Vector3(1, 0, 0), joystick.InputDirection);
        Host.Frame();
        // One frame later the camera is expected at (1, 0, -44) and the player's body to carry a
        // force of 150 × 0.02 = 3 along x.
        Assert.Equal(new Vector3(1, 0, -44), cam.transform.position);
        Assert.Equal(150 * 0.02f, player.GetComponent<Rigidbody>().force.x, 4);

        joystick.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(100, 150) });
        // 50 px up from the stick's position gives 50 / 100 = 0.5.
        Assert.Equal(0.5f, joystick.Vertical());
        // Letting go is expected to reset the input to zero.
        joystick.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal(0f, joystick.Horizontal());
    }
}
