/*
 * Drives the menu screens with Host frame stepping and timed waits. The main-menu test builds a
 * Menu with cloud groups and a four-pan chooser, then scrolls between pans and checks the texture,
 * the fade and the cloud movement as panels open and close. The other tests cover the single music
 * object and the scroll arrows, level stars and unlocking, the tutorial layout chosen by screen
 * size, and the rate window. Several of them use PlayerPrefs keys or Host state to check what
 * persists between runs.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Makes 25 cloud transforms that start at the origin with a target of (0, 10). The main-menu
    /// test reads a cloud above y 9 as raised and one below y 1 as back down.
    /// </summary>
    static CloudAnimation Clouds(string name)
    {
        var clouds = Obj(name, null).AddComponent<CloudAnimation>();
        clouds.clouds = Enumerable.Range(0, 25).Select(i => Obj("c" + i, clouds.transform).transform).ToArray();
        clouds.startPos = new Vector3[25];
        clouds.targetPos = Enumerable.Repeat(new Vector3(0, 10), 25).ToArray();
        return clouds;
    }

    [Fact]
    public void TheMainMenuFollowsTheSelectedPanAndOpensTheLists()
    {
        // Sound is marked as playing, so the mute button is expected to be hidden after the first
        // frame.
        Menu.soundPlaying = true;
        GameObject canvas = Off("Canvas", null, typeof(Menu));
        Menu menu = canvas.GetComponent<Menu>();
        menu.material = new Material { color = new Color(1, 1, 1, 0.3f) };
        menu.defaultMenu = new Texture2D(1, 1);
        menu.sunSide = new Texture2D(1, 1);
        menu.moonSide = new Texture2D(1, 1);
        menu.sandboxSide = new Texture2D(1, 1);
        menu.delta = 0.05f;
        menu.speed = 50;
        menu.sunClouds = Clouds("Sun").gameObject;
        menu.moonClouds = Clouds("Moon").gameObject;
        menu.earthItems = Clouds("Earth").gameObject;
        menu.sandboxItems = Clouds("Sandbox").gameObject;
        menu.mainMenu = LevelScene.Animated(Obj("MainMenu", canvas.transform));
        menu.settingButtons = LevelScene.Animated(Obj("Settings", canvas.transform));
        menu.planetsList = Obj("Planets", canvas.transform);
        // The list objects go into the public fields sunList, moonList, sandboxList and earthList
        // by reflection, and each starts inactive.
        foreach (string list in new[] { "sun", "moon", "sandbox", "earth" })
        {
            GameObject l = LevelScene.Animated(Obj(list, canvas.transform));
            l.SetActive(false);
            typeof(Menu).GetField(list + "List").SetValue(menu, l);
        }
        menu.playSound = Obj("Play", canvas.transform);
        menu.disSound = Obj("Mute", canvas.transform);
        GameObject content = Off("Content", null, typeof(IndependenceScrolling));
        var scroll = content.GetComponent<IndependenceScrolling>();
        GameObject pan = Host.Prefab(new GameObject("Pan", typeof(RectTransform)));
        ((RectTransform)pan.transform).sizeDelta = new Vector2(500, 500);
        // Four pans 500 wide with an offset of 100 give a pitch of 600, so content at x -600
        // selects pan 1.
        scroll.panPrefab = new[] { pan, pan, pan, pan };
        scroll.panOffset = 100;
        scroll.scaleOffset = 1;
        scroll.scaleSpeed = 1;
        scroll.scrollRect = Obj("Scroll", null, typeof(ScrollRect)).GetComponent<ScrollRect>();
        content.SetActive(true);
        canvas.SetActive(true);
        Host.Frame();
        Assert.Same(menu.defaultMenu, menu.material.mainTexture);
        Assert.Equal(1f, menu.material.color.a);
        Assert.False(menu.disSound.activeSelf);

        // Play is expected to start the closeMenu animation. A second later, pan 0 is selected,
        // the material shows the sun side and the sun clouds have risen.
        menu.Play();
        Assert.Contains("closeMenu", menu.mainMenu.GetComponent<Animation>().played);
        Host.Seconds(1);
        Assert.Equal(0, scroll.selectedPanID);
        Assert.Same(menu.sunSide, menu.material.mainTexture);
        Assert.Equal(1f, menu.material.color.a);
        Assert.True(menu.sunClouds.GetComponent<CloudAnimation>().clouds[0].position.y > 9f);

        ((RectTransform)content.transform).anchoredPosition = new Vector2(-600, 0);
        Host.Seconds(1);
        // After the move to pan 1, the moon side is shown and the sun clouds are back down.
        Assert.Equal(1, scroll.selectedPanID);
        Assert.Same(menu.moonSide, menu.material.mainTexture);
        Assert.True(menu.sunClouds.GetComponent<CloudAnimation>().clouds[0].position.y < 1f);

        // ShowList is expected to hide the planets list and play showmoon on the moon list.
        menu.ShowList("moon");
        Assert.True(menu.moonList.activeSelf);
        Assert.False(menu.planetsList.activeSelf);
        Assert.Contains("showmoon", menu.moonList.GetComponent<Animation>().played);
        ((RectTransform)content.transform).anchoredPosition = Vector2.zero;
        // Scrolling back while a list is open is expected to start lowering the material alpha
        // within 0.3 seconds. MainMenu then restores the default texture at full alpha within 1.5
        // seconds.
        Host.Seconds(0.3f);
        Assert.True(menu.material.color.a < 1f);
        menu.MainMenu();
        Host.Seconds(1.5f);
        Assert.Same(menu.defaultMenu, menu.material.mainTexture);
        Assert.Equal(1f, menu.material.color.a);

        // Two Setting calls are expected to play setshow and then settings. noSound and
        // enableSound set AudioListener.volume to 0 and 1.
        menu.Setting();
        menu.Setting();
        Assert.Equal(new[] { "setshow", "settings" }, menu.settingButtons.GetComponent<Animation>().played);
        menu.noSound();
        Assert.Equal(0f, AudioListener.volume);
        menu.enableSound();
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void OneMusicObjectHoweverOftenTheMenuStartsAndTheArrowsHideAtTheEnds()
    {
        // Resets the static instance flag so that the first Music object is treated as the first
        // one.
        musicManager.instance = false;
        GameObject audio = Host.Prefab(new GameObject("Audio"));
        // Each pass adds a Music object, runs a frame and reloads Menu. Afterwards, exactly one
        // Audio clone survives both loads and no Music object remains.
        for (int i = 0; i < 2; i++)
        {
            Obj("Music", null, typeof(musicManager)).GetComponent<musicManager>().Audio = audio;
            Host.Frame();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            Host.Frame();
        }
        Assert.NotNull(GameObject.Find("Audio(Clone)"));
        Assert.Null(GameObject.Find("Music"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Audio(Clone)");

        // The bar is activated only after its Scrollbar and arrow objects are assigned.
        GameObject bar = Off("Bar", null, typeof(Scrollbar), typeof(ScrollBar));
        var arrows = bar.GetComponent<ScrollBar>();
        arrows.scrollbar = bar.GetComponent<Scrollbar>();
        arrows.m = Obj("Minus", null);
        arrows.p = Obj("Plus", null);
        arrows.enabledArrows = true;
        bar.SetActive(true);
        // At the start, the Minus object is hidden and Plus is shown. Eight Plus steps and a Check
        // reach the far end, where the two swap.
        Assert.False(arrows.m.activeSelf);
        Assert.True(arrows.p.activeSelf);
        for (int i = 0; i < 8; i++) arrows.Plus();
        arrows.Check();
        Assert.True(arrows.m.activeSelf);
        Assert.False(arrows.p.activeSelf);
    }

    /// <summary>
    /// Makes thirty level objects, Level1 to Level30, each starting with its Button and inner Image
    /// disabled, so the asserts can see what the loader enables.
    /// </summary>
    static GameObject[] Levels(Transform parent) => Enumerable.Range(1, 30).Select(i =>
    {
        GameObject l = Obj("Level" + i, parent, typeof(Image), typeof(Button), typeof(ButtonAnimationController));
        l.GetComponent<Button>().enabled = false;
        Obj("Image", l.transform, typeof(Image)).GetComponent<Image>().enabled = false;
        return l;
    }).ToArray();

    [Fact]
    public void TheLevelSelectShowsSavedStarsAndUnlocksTheNextLevel()
    {
        var manager = Obj("Level_manager", null, typeof(Level_manager)).GetComponent<Level_manager>();
        // Level1 is saved with 2 and Level16 with 3, then the in-memory table is changed. The
        // loader is expected to show the saved values.
        Level_manager.levels["Level1"] = 2;
        Level_manager.levels["Level16"] = 3;
        manager.Saving();
        Level_manager.levels["Level1"] = 1;
        Level_manager.levels.Remove("Level16");

        GameObject select = Off("Select", null, typeof(Stars_loader));
        var loader = select.GetComponent<Stars_loader>();
        loader.stars = manager;
        loader.levels = Levels(select.transform);
        loader.active = new Sprite();
        loader.two = new Sprite();
        loader.three = new Sprite();
        loader.loading = Obj("Loading", select.transform);
        loader.loading.SetActive(false);
        var sunPercent = Obj("SunPercent", select.transform, typeof(Text));
        sunPercent.AddComponent<LoadPercents>().sunPercents = true;
        var moonCount = Obj("MoonCount", select.transform, typeof(Text));
        moonCount.AddComponent<LoadPercents>().mooonCount = true;
        select.SetActive(true);
        Host.Frame();

        // Level 1 is expected to show the two sprite, level 2 to be unlocked with the active
        // sprite, level 3 to stay locked and level 16 to show three.
        Assert.Same(loader.two, loader.levels[0].transform.Find("Image").GetComponent<Image>().sprite);
        Assert.True(loader.levels[1].GetComponent<Button>().enabled);
        Assert.Same(loader.active, loader.levels[1].GetComponent<Image>().sprite);
        Assert.False(loader.levels[2].GetComponent<Button>().enabled);
        Assert.Same(loader.three, loader.levels[15].transform.Find("Image").GetComponent<Image>().sprite);
        Assert.Equal("7%", sunPercent.GetComponent<Text>().text);
        Assert.Equal("3/45", moonCount.GetComponent<Text>().text);

        // LoadLevel(2) is expected to show Loading at once and to switch to Level2 after one
        // frame, using the scene list given to Host.
        Host.scenes = new[] { "Menu", "Level1", "Level2" };
        loader.LoadLevel(2);
        Assert.True(loader.loading.activeSelf);
        Host.Frame();
        Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds the tutorial overlay with its tablet and phone layouts and a play button whose
    /// Animator starts disabled, then runs one frame.
    /// </summary>
    static Training Tutorial()
    {
        GameObject overlay = Off("Training", null, typeof(Training));
        var training = overlay.GetComponent<Training>();
        training.tablets = Off("Tablets");
        training.phones = Off("Phones");
        training.playButton = Obj("Play", null, typeof(Animator));
        training.playButton.GetComponent<Animator>().enabled = false;
        overlay.SetActive(true);
        Host.Frame();
        return training;
    }

    [Fact]
    public void TheTutorialPicksItsLayoutAndIsShownOnlyUntilClosed()
    {
        // On the default screen, the phone layout is used and the play animator is turned on.
        // Closing destroys the overlay and stores the training key.
        Training phone = Tutorial();
        Assert.True(phone.phones.activeSelf);
        Assert.True(phone.playButton.GetComponent<Animator>().enabled);
        phone.CloseTraining();
        Host.Frame();
        Assert.True(phone == null);
        Assert.True(PlayerPrefs.HasKey("training"));

        PlayerPrefs.DeleteKey("training");
        // With the key removed and a 2048 by 1536 screen, the tablet layout is chosen. Once the
        // key exists, a new overlay is destroyed after a frame.
        Host.screenWidth = 2048;
        Host.screenHeight = 1536;
        Assert.True(Tutorial().tablets.activeSelf);
        PlayerPrefs.SetString("training", "t");
        Training again = Tutorial();
        Host.Frame();
        Assert.True(again == null);
    }

    /// <summary>
    /// Builds the rate window with five stars and a thanks object, activates it only after they are
    /// assigned, then runs one frame.
    /// </summary>
    static RateGame RateWindow()
    {
        GameObject window = Off("Rate", null, typeof(enablingSizeAnim), typeof(RateGame));
        var rate = window.GetComponent<RateGame>();
        rate.stars = Enumerable.Range(0, 5).Select(i => Off("Star" + i)).ToArray();
        rate.thank = Off("Thanks");
        window.SetActive(true);
        Host.Frame();
        return rate;
    }

    [Fact]
    public void RatingTheGameLightsTheStarsAndOpensTheStoreForFive()
    {
        // With no internet, the window is expected to destroy itself.
        Host.internetReachability = NetworkReachability.NotReachable;
        RateGame offline = RateWindow();
        Host.Frame();
        Assert.True(offline == null);

        Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        RateGame rate = RateWindow();
        // Rate(3) lights the first three stars and opens nothing, while Rate(5) opens one URL.
        // After 1.6 seconds the thanks object shows and rgame is set, and the window closes after
        // another 1.6. Once rgame exists, a new window removes itself.
        rate.Rate(3);
        Assert.Equal(new[] { true, true, true, false, false }, rate.stars.Select(s => s.activeSelf));
        Assert.Empty(Host.openedUrls);
        rate.Rate(5);
        Assert.Single(Host.openedUrls);
        Host.Seconds(1.6f);
        Assert.True(rate.thank.activeSelf);
        Assert.True(PlayerPrefs.HasKey("rgame"));
        Host.Seconds(1.6f);
        Assert.True(rate == null);
        RateGame rated = RateWindow();
        Host.Frame();
        Assert.True(rated == null);
    }
}
