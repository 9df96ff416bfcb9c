/*
 * Tests the play phase: turning the grid layout into a jointed car with Massive.Play, Restart, the
 * finish countdown, the control buttons and touch handling, the separate part behaviours (fly,
 * wheel, spring, thruster, engine), grounding and sound flags, the timer, progress text and scene
 * changes. Most tests start from SceneTest's ReadyLevel, or build single objects with Obj and Off,
 * and drive time through Host frames and seconds. The game code keeps shared state in static
 * fields such as Massive.isPlaying, Timer.time, AllGrounded.allGrounded and soundPlay's flags, and
 * tests set these directly to reach a given case.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    /// <summary>
    /// Starts from the box prefab and removes its ItemDetection, so only the detector passed in
    /// decides how the part joins its neighbours.
    /// </summary>
    static GameObject Part(LevelScene level, string name, string tag, params System.Type[] components)
    {
        GameObject p = LevelScene.BoxPrefab(name);
        Object.DestroyImmediate(p.GetComponent<ItemDetection>());
        p.tag = tag;
        foreach (var t in components) p.AddComponent(t);
        return p;
    }

    [Fact]
    public void TheGridLayoutBecomesACarJoinedToItsNeighbours()
    {
        LevelScene level = ReadyLevel(1, 7, 0);
        GameObject vehicle = Part(level, "Wheel", "vehicle", typeof(WheelJoint2D), typeof(ItemDetectionVehicle));
        GameObject fly = Part(level, "Fly", "box", typeof(ItemDetectionFly));
        fly.GetComponent<ItemDetectionFly>().left = true;
        GameObject spring = Part(level, "Spring", "spring", typeof(LineRenderer), typeof(ItemDetectionSpring));
        spring.GetComponent<ItemDetectionSpring>().x = true;
        GameObject star = Part(level, "Star", "box", typeof(ItemDetectionStar));
        star.GetComponent<ItemDetectionStar>().offset_y55 = star.GetComponent<ItemDetectionStar>().offset_y66 = 0;
        // Each slot's Id n picks prefabs[n - 1]: ids {1, 2, 1, 3, 4, 1, 5} give box, wheel, box,
        // fly, spring, box, star, which matches the joints asserted below.
        level.massive.prefabs = new[] { level.partPrefab, vehicle, fly, spring, star };
        int[] ids = { 1, 2, 1, 3, 4, 1, 5 };
        for (int i = 0; i < ids.Length; i++) Obj("P", level.slots[i].transform, typeof(Id)).GetComponent<Id>().id = ids[i];
        Host.Frame();

        level.massive.Play();
        Host.Frame();
        Transform[] car = GameObject.Find("Car").transform.Cast<Transform>().ToArray();
        Assert.Equal(7, car.Length);
        // Car children are laid out by slot index, 1.32 units apart, so slot 5 sits at x = 6.6.
        Assert.Equal(new Vector3(1.32f * 5, 5, 0), car[5].position);
        var wheel = car[1].GetComponent<WheelJoint2D>();
        Assert.Same(car[0].GetComponent<Rigidbody2D>(), wheel.connectedBody);
        Assert.Equal(new Vector2(4.962493f, 0), wheel.connectedAnchor);
        // The fly is set to attach left, so its joint goes to the box in slot 2.
        Assert.Same(car[2].GetComponent<Rigidbody2D>(), car[3].GetComponent<FixedJoint2D>().connectedBody);
        var springJoints = car[4].gameObject.GetComponents<SpringJoint2D>();
        Assert.Equal(2, springJoints.Length);
        Assert.Same(car[5].gameObject, car[4].GetComponent<ItemDetectionSpring>().ropeShooter);
        // With x set, the spring gets two joints, linking its left neighbour (the fly) as connect
        // and its right neighbour (the box in slot 5) as ropeShooter.
        Assert.Same(car[3].gameObject, car[4].GetComponent<ItemDetectionSpring>().connect);
        Assert.Same(car[5].GetComponent<Rigidbody2D>(), car[6].GetComponent<FixedJoint2D>().connectedBody);
    }

    [Fact]
    public void AnEmptyGridFallsBackToRestartAndRestartClearsTheRun()
    {
        LevelScene level = ReadyLevel();
        level.massive.Play();
        Host.Frame();
        // Playing an empty grid builds no car and leaves the build panel open.
        Assert.Null(GameObject.Find("Car"));
        Assert.True(level.panel.activeSelf);

        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        Host.Frame();
        level.massive.Play();
        Host.Seconds(2);
        Assert.Equal(2, Timer.time + 2);
        // A nonzero detail count checks that Restart resets it to 0, along with the playing flag,
        // the camera size and the panels.
        Massive.detailCount = 4;
        level.massive.Restart();
        Host.Frame();
        Assert.Null(GameObject.Find("Car"));
        Assert.False(Massive.isPlaying);
        Assert.Equal(0, Massive.detailCount);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.False(level.playButtons.activeSelf);
        Assert.True(level.panel.activeSelf);
    }

    [Fact]
    public void TheCountdownStopsWhenTheBodyLeavesTheFinish()
    {
        LevelScene level = ReadyLevel();
        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        Host.Frame();
        level.massive.Play();
        Collider2D body = GameObject.Find("Car").transform.GetChild(0).GetComponent<Collider2D>();
        // Staying in the finish trigger starts the countdown: after 1.5 s it reads "2", and the
        // body's gravity scale is raised to 20.
        level.finish.SendMessage("OnTriggerStay2D", body);
        Host.Seconds(1.5f);
        Assert.Equal("2", level.count.text);
        Assert.Equal(20f, body.GetComponent<Rigidbody2D>().gravityScale);
        // Leaving the trigger cancels the countdown, so four seconds later neither the count nor
        // the level-clear panel shows and Finish.finished is still false.
        level.finish.SendMessage("OnTriggerExit2D", body);
        Host.Seconds(4);
        Assert.False(level.count.gameObject.activeSelf);
        Assert.False(level.clearLevel.activeSelf);
        Assert.False(Finish.finished);
    }

    [Fact]
    public void GasAndDragTurnTheBodyAndSwitchTheThrusters()
    {
        LevelScene level = ReadyLevel();
        level.playButtons.SetActive(true);
        level.playButtons.GetComponent<AllGrounded>().Search();
        GameObject hull = Obj("Hull", null, typeof(Rigidbody2D));
        GameObject rocket = Obj("Rocket", null, typeof(Rigidbody2D), typeof(FixedJoint2D), typeof(ConstantForce2D), typeof(Animator));
        rocket.GetComponent<FixedJoint2D>().connectedBody = hull.GetComponent<Rigidbody2D>();
        // The rocket is inactive while RocketRotate and mahatel are added and configured, so both
        // see their settings when it is activated.
        rocket.SetActive(false);
        rocket.AddComponent<RocketRotate>().ControlCar = new ClickScript[2];
        rocket.AddComponent<mahatel>().left = true;
        rocket.SetActive(true);
        Host.Frame();
        ClickScript gas = level.playButtons.transform.Find("Gas").GetComponent<ClickScript>();

        ClickScript drag = level.playButtons.transform.Find("Drag").GetComponent<ClickScript>();
        Rigidbody2D body = hull.GetComponent<Rigidbody2D>();

        gas.Down();
        Host.Frames(5);
        Assert.Equal(-1f, body.rotation, 4);
        Assert.True(rocket.GetComponent<ConstantForce2D>().enabled);
        Assert.True(rocket.GetComponent<Animator>().enabled);
        // Releasing gas turns the thrust off but keeps the rotation, and drag then turns the body
        // to -0.6 with the thrust still off.
        gas.Up();
        Host.Frame();
        Assert.Equal(-1f, body.rotation, 4);
        Assert.False(rocket.GetComponent<ConstantForce2D>().enabled);
        drag.Down();
        Host.Frames(2);
        Assert.Equal(-0.6f, body.rotation, 4);
        Assert.False(rocket.GetComponent<ConstantForce2D>().enabled);
    }

    [Fact]
    public void TouchesLeaveTheButtonsAndStartTheHelicopterSound()
    {
        LevelScene level = ReadyLevel();
        level.playButtons.SetActive(true);
        level.playButtons.GetComponent<AllGrounded>().Search();
        ClickScript drag = level.playButtons.transform.Find("Drag").GetComponent<ClickScript>();
        // A touch that began before the button press counts as outside the buttons, so pressing
        // drag starts the helicopter sound flag without marking gas as pressed.
        Host.touches.Add(new Touch { phase = TouchPhase.Began });
        Host.Frame();
        drag.Down();
        Assert.True(soundPlay.playHelic);
        Assert.False(level.playButtons.transform.Find("Gas").GetComponent<ClickScript>().clickedIs);
        // Ending the touch clears the helicopter flag, and drag still reads as clicked after every
        // touch is gone.
        Host.touches[0] = new Touch { phase = TouchPhase.Ended };
        Host.Frame();
        Assert.False(soundPlay.playHelic);
        Host.touches.Clear();
        Host.Frame();
        Assert.True(drag.clickedIs);
    }

    [Fact]
    public void FlyPushesWithinItsLimits()
    {
        // One fly and a car in the air give a full 400 push for an upward speed of 30. After 0.2 s
        // of falling at 20 the limit has dropped to 398.
        Massive.flyKol = 1;
        AllGrounded.allGrounded = false;
        GameObject fly = Obj("Fly", null, typeof(Rigidbody2D), typeof(FixedJoint2D), typeof(Fly));
        fly.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 30);
        Host.Frame();
        Assert.Equal(400f, fly.GetComponent<Fly>().force);
        Assert.Equal(400f, fly.GetComponent<Rigidbody2D>().force.y);
        fly.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -20);
        Host.Seconds(0.2f);
        Assert.Equal(398f, fly.GetComponent<Fly>().maxForce);
    }

    [Fact]
    public void AWheelTakesTheAnchorOfItsTurnedNeighbour()
    {
        GameObject box = Obj("Box", null, typeof(Rigidbody2D), typeof(BoxCollider2D));
        box.tag = "box";
        box.transform.position = new Vector3(0, 1.3f);
        // The box is turned almost 270°, so the anchor the wheel takes is worked out in the box's
        // turned frame. Its x and y are not simply the 1.3 offset.
        box.transform.eulerAngles = new Vector3(0, 0, 269.9999f);
        Off("Wheel", null, typeof(WheelJoint2D), typeof(ItemDetectionVehicle)).SetActive(true);
        Host.Frame();
        Assert.Equal(new Vector2(0.6979272f, -0.02574609f), GameObject.Find("Wheel").GetComponent<WheelJoint2D>().connectedAnchor);
    }

    [Fact]
    public void ASpringBesideStaticGroundHangsFromItself()
    {
        // The ground has a collider but no Rigidbody2D, so the spring finds no body to hang from
        // and uses itself as ropeShooter, with no joint body and no logged error.
        Obj("Ground", null, typeof(BoxCollider2D)).transform.position = new Vector3(0, 1.4f);
        GameObject spring = Off("Spring", null, typeof(LineRenderer), typeof(ItemDetectionSpring));
        spring.GetComponent<ItemDetectionSpring>().y = true;
        spring.SetActive(true);
        Host.Frame();
        Assert.Empty(Host.errors);
        Assert.Null(spring.GetComponent<SpringJoint2D>().connectedBody);
        Assert.Same(spring, spring.GetComponent<ItemDetectionSpring>().ropeShooter);
    }

    [Fact]
    public void TheEngineButtonSwitchesTheWheelMotors()
    {
        GameObject wheel = Obj("Wheel", null, typeof(WheelJoint2D));
        wheel.tag = "vehicle";
        var button = Obj("Engine", null, typeof(Image), typeof(ControlButtons)).GetComponent<ControlButtons>();
        // With engine state 1 the button shows gray at start. Each Engine call flips all wheel
        // motors: on at speed 300 with a white button, then off.
        ControlButtons.engineState = 1;
        Host.Frame();
        Assert.Equal(Color.gray, button.GetComponent<Image>().color);
        button.Engine();
        Assert.True(wheel.GetComponent<WheelJoint2D>().useMotor);
        Assert.Equal(300f, wheel.GetComponent<WheelJoint2D>().motor.motorSpeed);
        Assert.Equal(Color.white, button.GetComponent<Image>().color);
        button.Engine();
        Assert.False(wheel.GetComponent<WheelJoint2D>().useMotor);
    }

    [Fact]
    public void AThrusterHoversOverTheGroundItsRayFinds()
    {
        GameObject ground = Obj("Ground", null, typeof(EdgeCollider2D));
        ground.layer = 8;
        ground.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-5, -1), new Vector2(5, -1) };
        GameObject thruster = Obj("Thruster", null, typeof(Rigidbody2D), typeof(FixedJoint2D));
        Obj("Particles", thruster.transform, typeof(ParticleSystem));
        var t = thruster.AddComponent<Thruster2D>();
        t.thrusterStrength = 100;
        t.thrusterDistance = 2;
        // The mask selects layer 8 only, the ground's layer, which sits 1 below the thruster
        // within its distance of 2.
        t.layer = 1 << 8;
        Host.Seconds(0.3f);
        Assert.True(soundPlay.playHover);
        float before = thruster.GetComponent<Rigidbody2D>().force.y;
        Host.Frame();
        // The expected increase in the force for one frame is 100 × 0.5 × 0.02 = 1.
        Assert.Equal(100 * 0.5f * 0.02f, thruster.GetComponent<Rigidbody2D>().force.y - before, 4);
    }

    [Fact]
    public void WheelsTellWhetherTheCarIsGroundedAndSoundsFollowTheirFlags()
    {
        GameObject wheel = Obj("Wheel", null, typeof(Wheel));
        wheel.tag = "vehicle";
        GameObject back = Obj("Back wheel", null, typeof(Wheel));
        back.tag = "vehicle";
        GameObject ground = Obj("Ground", null, typeof(BoxCollider2D));
        var grounded = Obj("PlayButtons", null, typeof(AudioSource), typeof(AllGrounded)).GetComponent<AllGrounded>();
        grounded.Search();
        // The car counts as grounded only once both vehicle-tagged wheels touch the ground, and
        // one wheel leaving makes it airborne again.
        wheel.SendMessage("OnCollisionEnter2D", new Collision2D(ground.GetComponent<Collider2D>()));
        Host.Frame();
        Assert.False(AllGrounded.allGrounded);
        back.SendMessage("OnCollisionEnter2D", new Collision2D(ground.GetComponent<Collider2D>()));
        Host.Frame();
        Assert.True(AllGrounded.allGrounded);
        wheel.SendMessage("OnCollisionExit2D", new Collision2D(ground.GetComponent<Collider2D>()));
        Host.Frame();
        Assert.False(AllGrounded.allGrounded);

        var sounds = Obj("Sounds", null, typeof(AudioSource)).AddComponent<soundPlay>();
        sounds.soundhover = sounds.GetComponent<AudioSource>();
        sounds.soundHelic = Obj("Helic", null, typeof(AudioSource)).GetComponent<AudioSource>();
        // The flags drive the audio: hover true plays the hover source once, and helicopter false
        // mutes its source.
        soundPlay.playHover = true;
        soundPlay.playHelic = false;
        Host.Frame();
        Assert.Equal(1, sounds.soundhover.playCount);
        Assert.True(sounds.soundHelic.mute);
    }

    [Fact]
    public void TheTimerShowsMinutesAndSeconds()
    {
        Obj("Timer", null, typeof(Text), typeof(Timer));
        Host.Seconds(0.5f);
        (int time, string text)[] cases = { (4, "00:05"), (124, "02:05"), (599, "10:00"), (669, "11:10") };
        foreach (var c in cases)
        {
            // Each case shows the time one second later: 4 becomes 5, "00:05"; 124 becomes 125,
            // "02:05"; 599 becomes 600, "10:00"; 669 becomes 670, "11:10".
            Timer.time = c.time;
            Host.Seconds(1);
            Assert.Equal(c.text, Timer.countText.text);
        }
    }

    [Fact]
    public void ProgressShowsTheDistanceToTheFinish()
    {
        var cam = Obj("Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // The camera is at the origin and the finish at (30, 40), so the distance is √(30² + 40²)
        // = 50.
        Obj("finish", null).transform.position = new Vector3(30, 40);
        var text = Obj("Progress", null, typeof(Text), typeof(Progress)).GetComponent<Text>();
        Host.Frame();
        Assert.Equal("50 m", text.text);
    }

    [Fact]
    public void PauseAndSceneChangesLoadTheRightScene()
    {
        LevelScene level = ReadyLevel();
        // With the scene list set and Level1 active, nextLevel loads the scene after it, Level2,
        // and the old Canvas goes away with the scene change.
        Host.scenes = new[] { "Menu", "Level1", "Level2" };
        Host.SetScene("Level1");
        level.massive.PauseEnable();
        Assert.True(level.massive.pause.activeSelf);
        Assert.Contains("shadowOn", level.shadow.GetComponent<Animation>().played);
        level.massive.PauseDisabe();
        Assert.False(Massive.isPause);
        level.massive.nextLevel();
        Host.Frame();
        Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Canvas"));

        // A Pause on its own Canvas with an inactive Loading child checks that Menu loads the menu
        // scene.
        var pause = Obj("Canvas", null, typeof(Pause)).GetComponent<Pause>();
        Obj("Loading", pause.transform).SetActive(false);
        pause.Menu();
        Host.Frame();
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
