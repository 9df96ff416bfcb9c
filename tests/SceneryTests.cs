/*
 * Drives single scenery and gameplay components through the host and checks what they leave
 * behind. Each test builds bare objects with Obj, often keeps them off while fields are wired so
 * they wake with those fields set, then advances the host by Host.Frame or Host.Seconds. Statics
 * the SceneTest constructor leaves alone are cleared in the test that reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneryTests : SceneTest
{
    [Fact]
    public void TheGeneratorBuildsALineForTheEdgeCollider()
    {
        GameObject ground = Obj("Ground", null, typeof(LineRenderer), typeof(EdgeCollider2D), typeof(Line));
        // Kept off until every field below is set, so Generator and Line wake with their
        // references and length.
        ground.SetActive(false);
        var line = ground.GetComponent<Line>();
        line.lineRenderer = ground.GetComponent<LineRenderer>();
        line.edgeCol = ground.GetComponent<EdgeCollider2D>();
        ground.AddComponent<Generator>().lengthOfLineRenderer = 30;
        ground.SetActive(true);
        // Thirty positions give thirty points; the last matches the renderer's last position and
        // is not the origin.
        Assert.Equal(30, line.edgeCol.points.Length);
        Assert.Equal((Vector2)line.lineRenderer.GetPosition(29), line.edgeCol.points[29]);
        Assert.NotEqual(Vector2.zero, line.edgeCol.points[29]);
    }

    [Fact]
    public void ACarDrivesLeftUntilAGridTrigger()
    {
        var car = Obj("Car", null, typeof(Car)).GetComponent<Car>();
        car.carSpeed = 5;
        Host.Seconds(1);
        // Five units per second for one second puts the car at x = -5, checked to one decimal
        // place.
        Assert.Equal(-5f, car.transform.position.x, 1);
        GameObject grid = Obj("Grid", null, typeof(BoxCollider2D));
        grid.tag = "grid";
        // The trigger handler is called directly with a grid-tagged collider; a frame later
        // Unity's == reports the destroyed car as null.
        car.SendMessage("OnTriggerEnter2D", grid.GetComponent<Collider2D>());
        Host.Frame();
        Assert.True(car == null);
    }

    [Fact]
    public void ABonusBreaksOnceAndCounts()
    {
        // Array.checkBonuses is outside SceneTest's reset, so it is zeroed before counting.
        Array.checkBonuses = 0;
        GameObject ice = Host.Prefab(new GameObject("Ice"));
        var bonus = Obj("Bonus", null, typeof(bonusItem)).GetComponent<bonusItem>();
        bonus.isBonus = true;
        bonus.breakIce = ice;
        GameObject body = Obj("Body", null, typeof(Rigidbody2D), typeof(BoxCollider2D));
        bonus.SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>());
        Host.Frame();
        Assert.Equal(1, Array.checkBonuses);
        Assert.True(bonus == null);
        Assert.NotNull(GameObject.Find("Ice(Clone)"));
    }

    [Fact]
    public void FadingAndTimedObjectsGo()
    {
        GameObject stone = Obj("Stone", null, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(timeDestroy));
        stone.GetComponent<timeDestroy>().stone = true;
        GameObject shard = Obj("Shard", null, typeof(destroyStart));
        shard.GetComponent<destroyStart>().time = 0.5f;
        // At 0.6 seconds the 0.5-second shard is gone but the stone still collides; by 1.2 seconds
        // its collider is off and alpha at most 0.55.
        Host.Seconds(0.6f);
        Assert.True(shard == null);
        Assert.True(stone.GetComponent<PolygonCollider2D>().enabled);
        Host.Seconds(0.6f);
        Assert.False(stone.GetComponent<PolygonCollider2D>().enabled);
        Assert.True(stone.GetComponent<SpriteRenderer>().color.a <= 0.55f);

        GameObject far = Obj("Far", null, typeof(BoxCollider2D), typeof(Invisible));
        // After one frame, the visibility messages switch the collider off and back on.
        Host.Frame();
        far.SendMessage("OnBecameInvisible");
        Assert.False(far.GetComponent<Collider2D>().enabled);
        far.SendMessage("OnBecameVisible");
        Assert.True(far.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void TheBackgroundFollowsTheCamera()
    {
        GameObject cam = Obj("Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().velocity = new Vector3(10, 0);
        GameObject picture = Obj("Picture");
        GameObject back = Obj("Back");
        back.SetActive(false);
        var change = back.AddComponent<ChangeBackground>();
        change.background = picture;
        change.material = new Material();
        back.SetActive(true);
        Host.Frame();
        // Height is 10 and width 10 × 1920 / 1080 ≈ 17.778; one frame moves the texture offset to
        // 0.1.
        Assert.Equal(10f, picture.transform.localScale.y);
        Assert.Equal(10f * 1920 / 1080, picture.transform.localScale.x, 3);
        Assert.Equal(0.1f, change.material.GetTextureOffset("_MainTex").x, 4);
        change.ResetBackground();
        Assert.Equal(Vector2.zero, change.material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void BodiesAndLabelsSetThemselvesUp()
    {
        Host.SetScene("5");
        var body = Obj("Body", null, typeof(Rigidbody2D), typeof(centerOfmass), typeof(Plane));
        var label = Obj("Label", null, typeof(Text), typeof(levelLabel));
        Host.screenWidth = 1024;
        Host.screenHeight = 768;
        Obj("Cam", null, typeof(Camera)).tag = "MainCamera";
        Obj("Bg", null, typeof(ChangeBackground)).GetComponent<ChangeBackground>().material = new Material();
        var plansh = Obj("Plansh", null);
        plansh.SetActive(false);
        plansh.AddComponent<buildPlansh>();
        plansh.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100);
        plansh.SetActive(true);
        // Massive's counters are static and outside SceneTest's reset, so they are zeroed before
        // these objects wake.
        Massive.springCount = 0;
        Massive.tail = false;
        Massive.flyKol = Massive.spawnKol = 0;
        Obj("Spring", null, typeof(isSpring), typeof(tail));
        Obj("Fly", null, typeof(toMassFly)).GetComponent<toMassFly>().fly = true;
        Obj("Box", null, typeof(toMassFly));
        // Holding UpArrow for one frame makes Plane add 500 × 0.02 = 10 along x.
        Host.keys.Add(KeyCode.UpArrow);
        Host.Frame();
        Assert.Equal(new Vector2(0, -1), body.GetComponent<Rigidbody2D>().centerOfMass);
        Assert.Equal(500 * 0.02f, body.GetComponent<Rigidbody2D>().force.x, 3);
        Assert.Equal("Level 5", label.GetComponent<Text>().text);
        Assert.Equal(50f, plansh.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(1, Massive.springCount);
        Assert.True(Massive.tail);
        // The tailed spring counts once and sets Massive.tail; the fly toMassFly counts in flyKol,
        // the plain one in spawnKol.
        Assert.Equal((1, 1), (Massive.flyKol, Massive.spawnKol));
    }

    [Fact]
    public void FpsShowsTheFrameRateEveryInterval()
    {
        GameObject counter = Obj("Fps", null, typeof(Text));
        counter.SetActive(false);
        var fps = counter.AddComponent<Fps>();
        fps.text = counter.GetComponent<Text>();
        fps.showFps = true;
        counter.SetActive(true);
        // Nothing shows at 0.3 seconds; by 0.6 the text holds a rate near 50, so the first update
        // falls between.
        Host.Seconds(0.3f);
        Assert.Equal("", fps.text.text);
        Host.Seconds(0.3f);
        Assert.InRange(float.Parse(fps.text.text), 48f, 53f);
    }
}
