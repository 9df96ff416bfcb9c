/*
 * Exercises the menu's local sandbox list, registration, publishing, online browsing and level
 * download against an HTTP level server that each test instance starts on a loopback port, then
 * stops in Dispose. The constructor routes the process-wide default web proxy to that server, so
 * any WebRequest the game code makes lands there whatever host it names. Build hand-assembles the
 * menu hierarchy and wires every component field before activating it. NewLevel, Publish and
 * Upload put levels on disk and on the server for the tests to act on. The tests pass state
 * through PlayerPrefs, files under Application.persistentDataPath, static fields such as
 * Table_loader.publishCount, and the proxy, which some tests switch to the closed port in mid-run.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's sandbox list and online pages, against the level server stand-in on a free loopback port.</summary>
public class OnlineTests : SceneTest, IDisposable
{
    /// <summary>
    /// Port 0 lets the OS pick a free port; the address actually bound is read back through
    /// server.Urls.First() when the proxy is set.
    /// </summary>
    readonly WebApplication server = LevelServer.Start("http://127.0.0.1:0");
    CreateLevel create;
    uploadLevel uploader;
    ErrorCatcher errors;
    reg registration;
    GameObject canvas;

    /// <summary>
    /// Because this proxy is global, requests to any host name, including the fixed host used for
    /// the play-count and rating posts below, reach the local server.
    /// </summary>
    public OnlineTests() { WebRequest.DefaultWebProxy = new WebProxy(server.Urls.First()); }
    public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
    /// <summary>A proxy on a closed loopback port: every request fails as with the server unreachable.</summary>
    static readonly WebProxy unreachable = new WebProxy("http://127.0.0.1:1");

    /// <summary>
    /// Reads the message shown in the error panel, which the ErrorCatcher's error object holds
    /// under its "errortext" child.
    /// </summary>
    string Error => errors.error.transform.Find("errortext").GetComponent<Text>().text;
    string Note => Notifications.instance.notification.Find("text").GetComponent<Text>().text;
    Transform Table => create.table;

    /// <summary>
    /// Builds a row prefab whose child names match the Find calls in these tests: each row has
    /// "id", "netid" and "type" Id holders. Online rows get name, author, play-count and date texts
    /// and five stars. Sandbox rows get a label, the "upok" published marker and an upload button.
    /// </summary>
    static GameObject Row(string name, Type script, bool online)
    {
        GameObject row = Host.Prefab(new GameObject(name, typeof(RectTransform)));
        foreach (string id in new[] { "id", "netid", "type" }) Obj(id, row.transform, typeof(Id));
        Off("loading", row.transform);
        if (online)
        {
            foreach (string t in new[] { "name", "author", "pcount", "date" }) Obj(t, row.transform, typeof(Text));
            Transform rating = Obj("rating", row.transform).transform;
            // Each star's first child "lit" starts inactive, and the rating assertions count stars
            // by checking GetChild(0).activeSelf.
            for (int i = 0; i < 5; i++) Off("lit", Obj("star" + i, rating).transform);
        }
        else
        {
            Obj("Text", Obj("label", row.transform).transform, typeof(Text));
            Off("upok", row.transform);
            Obj("upload", row.transform);
        }
        // The row script is added only after every child it looks for exists.
        row.AddComponent(script);
        return row;
    }

    /// <summary>
    /// Passing false leaves the uploader inactive, so a test can set showCount and the login before
    /// the uploader starts.
    /// </summary>
    void Build(bool startUploader = true)
    {
        canvas = Off("Canvas", null);
        Off("Loading", canvas.transform);
        GameObject sandbox = Obj("Sandbox", canvas.transform);
        sandbox.SetActive(false);
        create = sandbox.AddComponent<CreateLevel>();
        create.table = Obj("Table", Obj("B", Obj("A", sandbox.transform).transform).transform).transform;
        create.level = Row("Row", typeof(Table_loader), false);
        create.levelName = Obj("Name", sandbox.transform, typeof(InputField)).GetComponent<InputField>();
        create.levelType = Obj("Type", sandbox.transform, typeof(Dropdown)).GetComponent<Dropdown>();
        create.searchName = Obj("Search", sandbox.transform, typeof(InputField)).GetComponent<InputField>();
        create.cancelSearch = Obj("Cancel", sandbox.transform);
        create.publishCount = Obj("Count", sandbox.transform, typeof(Text)).GetComponent<Text>();
        create.newLevelButton = Obj("New", sandbox.transform, typeof(Animator));
        // The animator starts disabled so the first test can check that CreateLevel switches it on
        // once the list is built.
        create.newLevelButton.GetComponent<Animator>().enabled = false;
        GameObject regPanel = Off("Reg", sandbox.transform, typeof(enablingSizeAnim), typeof(reg));
        registration = regPanel.GetComponent<reg>();
        registration.logintype = Obj("Login", regPanel.transform, typeof(InputField)).GetComponent<InputField>();
        registration.loginHi = Off("Hi", regPanel.transform, typeof(Text)).GetComponent<Text>();
        regPanel.SetActive(true);

        GameObject up = Off("Uploader", null);
        uploader = up.AddComponent<uploadLevel>();
        uploader.levelsTable = Obj("Levels", up.transform).transform;
        uploader.levelsAuthorTable = Obj("Mine", up.transform).transform;
        uploader.levelPrefab = Row("OnlineRow", typeof(levelLoader), true);
        uploader.levelAuthorPrefab = Row("MyRow", typeof(deleteLevel), true);
        uploader.scrollbar = Obj("Scroll", up.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();
        uploader.loading = Obj("LoadingList", up.transform);
        uploader.authorLoading = Obj("LoadingMine", up.transform);
        uploader.publishCount = Obj("Published", up.transform, typeof(Text)).GetComponent<Text>();
        uploader.internetError = Off("NoInternet", up.transform);
        uploader.internetErrorAuthor = Off("NoInternetMine", up.transform);
        uploader.searchName = Obj("SearchName", up.transform, typeof(InputField)).GetComponent<InputField>();
        uploader.searchAuthor = Obj("SearchAuthor", up.transform, typeof(InputField)).GetComponent<InputField>();
        uploader.createLevel = create;

        errors = Off("Error_manager", null, typeof(ErrorCatcher)).GetComponent<ErrorCatcher>();
        errors.error = Off("Error", errors.transform);
        Obj("errortext", errors.error.transform, typeof(Text));
        GameObject effects = Off("Effects", null, typeof(AudioSource), typeof(effectPlay));
        GameObject notes = Off("Notes", null, typeof(Notifications));
        notes.GetComponent<Notifications>().notification = Obj("Note", notes.transform).transform;
        foreach (string n in new[] { "Complete", "Fail", "text" }) Obj(n, notes.transform.GetChild(0), typeof(Text));
        // Every root except the uploader (when startUploader is false) is activated only here,
        // after all cross-references are wired, and the sandbox panel is turned on last.
        foreach (GameObject root in new[] { canvas, up, errors.gameObject, effects, notes }) root.SetActive(root != up || startUploader);
        sandbox.SetActive(true);
        // Gives startup code and any initial server requests a few frames to finish before the
        // test asserts.
        Host.Frames(5);
    }

    /// <summary>
    /// Check appends the new row at the end of the table, so the last child is the level just made.
    /// Its file and PlayerPrefs key is "&lt;local id&gt;]&lt;name&gt;": the first level is
    /// "0]Bridge" and the second "1]Hill".
    /// </summary>
    GameObject NewLevel(string name, bool spawnAndFinish = true)
    {
        create.levelName.text = name;
        create.Check();
        GameObject row = Table.GetChild(Table.childCount - 1).gameObject;
        string key = row.transform.Find("id").GetComponent<Id>().id + "]" + name;
        File.WriteAllText(Application.persistentDataPath + "/" + key + ".level", "{\"p\":{\"x\":0,\"y\":0},\"id\":1}");
        // Publishing needs both the spawner and finish flags, so passing false yields a level that
        // publishing refuses.
        if (spawnAndFinish) { PlayerPrefs.SetString(key + "spawner", "true"); PlayerPrefs.SetString(key + "finish", "true"); }
        return row;
    }

    [Fact]
    public void TheSandboxListKeepsNamedLevelsSearchesAndOpensThem()
    {
        // Reachability is set before Build so the uploader shows its no-internet panel at startup.
        Host.internetReachability = NetworkReachability.NotReachable;
        Build();
        Assert.True(create.newLevelButton.GetComponent<Animator>().enabled);
        Assert.True(uploader.internetError.activeSelf);
        create.levelType.value = 1;
        NewLevel("Bridge");
        create.levelType.value = 0;
        // An empty name is saved as "unnamed", as the label check just below shows.
        create.levelName.text = "";
        create.Check();
        Assert.Equal(new[] { "Bridge", "unnamed" }, Table.Cast<Transform>().Select(r => r.Find("label/Text").GetComponent<Text>().text));
        Assert.Equal(2, PlayerPrefs.GetInt("levelCount"));

        create.searchName.text = "Bri";
        create.Search();
        // Searching "Bri" hides the rows whose names do not contain it and leaves the matching
        // ones shown.
        Assert.Equal(new[] { true, false }, Table.Cast<Transform>().Select(r => r.gameObject.activeSelf));
        create.CancelSearch();
        Assert.True(Table.GetChild(1).gameObject.activeSelf);

        // Reloading the menu and building again shows the list rebuilt from PlayerPrefs and files,
        // keeping each level's saved type (Bridge was made with type 1).
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Host.Frame();
        Build();
        Assert.Equal(2, Table.childCount);
        Assert.Equal(1, Table.GetChild(0).Find("type").GetComponent<Id>().id);

        // A key with the level's prefix checks that deleting a level also clears its PlayerPrefs
        // entries, not just its file.
        PlayerPrefs.SetFloat("0]Bridgecamerax", 1);
        Table.GetChild(0).GetComponent<Table_loader>().DestroyLevel();
        Host.Seconds(0.3f);
        Assert.False(File.Exists(Application.persistentDataPath + "/0]Bridge.level"));
        Assert.False(PlayerPrefs.HasKey("0]Bridgecamerax"));
        Assert.Equal(1, Table.childCount);
        // After Bridge is removed, the remaining level moves into list slot 0 and keeps its own id
        // 1, so loading it below names it "1]unnamed".
        Assert.Equal("unnamed", PlayerPrefs.GetString("levelload0"));

        Table.GetChild(0).GetComponent<Table_loader>().Load();
        Assert.Equal("1]unnamed", SavingSandboxLevel.levelName);
        // The loading panel shows at once, and the Sandbox scene becomes active one frame later.
        Assert.True(canvas.transform.Find("Loading").gameObject.activeSelf);
        Host.Frame();
        Assert.Equal("Sandbox", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RegistrationStoresANewLoginAndRefusesATakenOne()
    {
        Build();
        // With an empty login nothing is sent and no greeting appears.
        registration.Registration();
        Assert.False(registration.loginHi.gameObject.activeSelf);
        registration.logintype.text = "ann";
        Host.internetReachability = NetworkReachability.NotReachable;
        registration.Registration();
        Assert.Equal("Please, check your internet connection.", Error);
        Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        registration.Registration();
        Assert.Equal("Hi, ann!", registration.loginHi.text);
        Assert.Equal("ann", PlayerPrefs.GetString("login"));
        Assert.Equal("You have successfully registered.", Note);
        // Clearing the stored login and sending the same name again makes the server reject "ann"
        // as already taken.
        PlayerPrefs.DeleteKey("login");
        registration.Registration();
        Assert.Equal("This login is already used. Please enter a different login.", Error);
        Assert.False(PlayerPrefs.HasKey("login"));
        // The reachability flag still reports a network here, so this checks that a request that
        // really fails gives the same connection error and stores no login.
        WebRequest.DefaultWebProxy = unreachable;
        registration.logintype.text = "bob";
        registration.Registration();
        Assert.Equal("Please, check your internet connection.", Error);
        Assert.False(PlayerPrefs.HasKey("login"));
    }

    /// <summary>
    /// Waits 0.6 s so the upload request and its UI updates finish before the caller asserts.
    /// </summary>
    void Publish(GameObject row)
    {
        row.GetComponent<Table_loader>().Publish();
        Host.Seconds(0.6f);
    }

    [Fact]
    public void PublishingChecksItsConditionsThenUploadsAndUnpublishingHidesTheLevel()
    {
        Build();
        GameObject first = NewLevel("Bridge"), second = NewLevel("Hill"), bare = NewLevel("Bare", false);
        // The checks run in this order: registration first, shown as a notification, then spawn
        // and finish, then connectivity, then the ten-level limit read from the static
        // publishCount.
        Publish(first);
        Assert.Equal("Please register in the game.", Note);
        PlayerPrefs.SetString("login", "ann");
        Publish(bare);
        Assert.Equal("You can not publish a level without spawn or finish.", Error);
        Host.internetReachability = NetworkReachability.NotReachable;
        Publish(first);
        Assert.Equal("Please, check your internet connection.", Error);
        Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Table_loader.publishCount = 10;
        Publish(first);
        Assert.Equal("You can publish no more than 10 levels.", Error);

        Table_loader.publishCount = 0;
        // A mission file for "1]Hill" checks that publishing succeeds when the level has a mission
        // file, here only for the second level.
        File.WriteAllText(Application.persistentDataPath + "/1]Hill.miss", "{\"missionType\":2,\"value\":1}");
        Publish(first);
        Publish(second);
        Assert.Equal(new[] { 1, 2 }, new[] { first, second }.Select(r => r.transform.Find("netid").GetComponent<Id>().id));
        Assert.True(second.transform.Find("upok").gameObject.activeSelf);
        Assert.Equal("Published 2/10", uploader.publishCount.text);
        Assert.Equal(2, PlayerPrefs.GetInt("levelnetid1"));

        uploader.AuthorRefresh();
        Host.Frames(5);
        Transform mine = uploader.levelsAuthorTable;
        Assert.Equal(new[] { "Bridge", "Hill" }, mine.Cast<Transform>().Select(r => r.Find("name").GetComponent<Text>().text));
        // Deleting from the author list lowers the static publish count from 2 to 1 and clears the
        // upok marker on the matching sandbox row only.
        mine.GetChild(0).GetComponent<deleteLevel>().Delete();
        Host.Frame();
        Assert.Equal(1, Table_loader.publishCount);
        Assert.False(first.transform.Find("upok").gameObject.activeSelf);
        Assert.True(second.transform.Find("upok").gameObject.activeSelf);
        uploader.Refresh();
        Host.Frames(5);
        Assert.Equal(new[] { "Hill" }, uploader.levelsTable.Cast<Transform>().Select(r => r.Find("name").GetComponent<Text>().text));
    }

    /// <summary>
    /// Every file is written under local id 9 and uploaded in order, so the server ids follow call
    /// order: in the browsing test, Alpha, Beta, Gamma and Delta get 1 to 4.
    /// </summary>
    void Upload(string author, params string[] names)
    {
        foreach (string name in names)
        {
            File.WriteAllText(Application.persistentDataPath + "/9]" + name + ".level", "{\"p\":{\"x\":0,\"y\":0},\"id\":18}");
            uploader.Upload("9]" + name + ".level", author);
        }
    }

    static string[] Names(Transform table) => table.Cast<Transform>().Select(r => r.Find("name").GetComponent<Text>().text).ToArray();

    [Fact]
    public void BrowsingListsPagesSortsAndSearchesTheOnlineLevels()
    {
        Build();
        Upload("ann", "Alpha", "Beta", "Gamma");
        Upload("bob", "Delta");
        // With two levels per page the first page holds the two newest uploads, and DynamicLoading
        // appends the next page to the same table.
        uploader.showCount = 2;
        uploader.Refresh();
        Host.Frames(5);
        Transform list = uploader.levelsTable;
        Assert.Equal(new[] { "Delta", "Gamma" }, Names(list));
        Assert.Equal("bob", list.GetChild(0).Find("author").GetComponent<Text>().text);
        uploader.DynamicLoading();
        Host.Frames(5);
        Assert.Equal(new[] { "Delta", "Gamma", "Beta", "Alpha" }, Names(list));

        var plays = new System.Collections.Specialized.NameValueCollection { { "id", "2" } };
        // Net id 2 is Beta. One play-count post and two ratings, 5 and 4, are stored for it. After
        // Sort(1) Beta shows a play count of 1 and four lit stars, and unrated Alpha shows none.
        new WebClient().UploadValues("http://levels.example/update.php", plays);
        foreach (int value in new[] { 5, 4 })
            new WebClient().UploadValues("http://levels.example/rate.php", new System.Collections.Specialized.NameValueCollection { { "name", "2]Beta.level" }, { "value", value.ToString() } });
        uploader.Sort(1);
        Host.Frames(5);
        Assert.Equal(new[] { "Beta", "Alpha" }, Names(list));
        Assert.Equal("1", list.GetChild(0).Find("pcount").GetComponent<Text>().text);
        Assert.Equal(4, list.GetChild(0).Find("rating").Cast<Transform>().Count(s => s.GetChild(0).gameObject.activeSelf));
        Assert.Equal(0, list.GetChild(1).Find("rating").Cast<Transform>().Count(s => s.GetChild(0).gameObject.activeSelf));

        uploader.searchAuthor.text = "ann";
        // An author search for "ann" lists that author's levels oldest first, and a further
        // DynamicLoading adds nothing because all three already fit.
        uploader.Searches(1);
        Host.Frames(6);
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Names(list));
        uploader.DynamicLoading();
        Host.Frames(5);
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Names(list));
        // publishSearch filters only the rows already loaded, without a request: "mm" matches only
        // Gamma, and an empty query hides the cancel button again.
        var filter = Obj("Filter", null, typeof(publishSearch)).GetComponent<publishSearch>();
        filter.table = list;
        filter.searchName = Obj("Text", null, typeof(InputField)).GetComponent<InputField>();
        filter.cancelSearch = Obj("Cancel", null);
        filter.searchName.text = "mm";
        filter.Search();
        Assert.Equal(new[] { false, false, true }, list.Cast<Transform>().Select(r => r.gameObject.activeSelf));
        filter.searchName.text = "";
        filter.Search();
        Assert.False(filter.cancelSearch.activeSelf);
        uploader.searchName.text = "elt";
        uploader.Searches(0);
        Host.Frames(6);
        Assert.Equal(new[] { "Delta" }, Names(list));
        // Cancelling the name search shows the list in the Sort(1) order again, not in upload
        // order.
        uploader.CancelSearch(0);
        Host.Frames(6);
        Assert.Equal(new[] { "Beta", "Alpha" }, Names(list));

        Host.internetReachability = NetworkReachability.NotReachable;
        uploader.AuthorRefresh();
        uploader.Refresh();
        Assert.True(uploader.internetErrorAuthor.activeSelf && uploader.internetError.activeSelf);
    }

    [Fact]
    public void ARegisteredPlayersListScrollsToTheNextPage()
    {
        // The login is set while the uploader is inactive, so on activation it fills the author
        // list with all six levels while the main list still pages by two.
        Build(false);
        Upload("ann", "L1", "L2", "L3", "L4", "L5", "L6");
        PlayerPrefs.SetString("login", "ann");
        uploader.showCount = 2;
        uploader.gameObject.SetActive(true);
        Host.Frames(8);
        Assert.Equal(6, uploader.levelsAuthorTable.childCount);
        uploader.DynamicLoading();
        Host.Frames(5);
        Assert.Equal(new[] { "L6", "L5", "L4", "L3" }, Names(uploader.levelsTable));
    }

    [Fact]
    public void ADownloadedLevelOpensInTheLoaderAndIsRatedOnce()
    {
        Build();
        // A blocks file is uploaded with the level, then both local copies are deleted, so the
        // files checked below can only come from the download.
        File.WriteAllText(Application.persistentDataPath + "/9]Alpha.blocks", "{\"id\":1,\"count\":3}");
        Upload("ann", "Alpha");
        uploader.Upload("9]Alpha.blocks", "ann");
        File.Delete(Application.persistentDataPath + "/9]Alpha.level");
        File.Delete(Application.persistentDataPath + "/9]Alpha.blocks");
        uploader.Refresh();
        Host.Frames(5);
        // A failed download must hide the loading panel and leave the current scene active.
        WebRequest.DefaultWebProxy = unreachable;
        uploader.levelsTable.GetChild(0).GetComponent<levelLoader>().LoadLev();
        Host.Frame();
        Assert.False(canvas.transform.Find("Loading").gameObject.activeSelf);
        Assert.Equal("Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        WebRequest.DefaultWebProxy = new WebProxy(server.Urls.First());
        uploader.levelsTable.GetChild(0).GetComponent<levelLoader>().LoadLev();
        Host.Frame();
        Assert.Equal("sandboxloader", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The downloaded level is saved and opened under its net id 1. No mission file is created
        // because none was uploaded.
        Assert.Equal("1]Alpha", SavingSandboxLevel.levelName);
        Assert.True(File.Exists(Application.persistentDataPath + "/1]Alpha.level"));
        Assert.Equal("{\"id\":1,\"count\":3}", File.ReadAllText(Application.persistentDataPath + "/1]Alpha.blocks"));
        Assert.False(File.Exists(Application.persistentDataPath + "/1]Alpha.miss"));
        Assert.True(RateLevel.isOnline);

        // RateWindow builds a fresh rating window, which checks that it appears for a downloaded
        // level.
        RateLevel rate = RateWindow();
        Assert.True(rate.gameObject.activeSelf);
        WebRequest.DefaultWebProxy = unreachable;
        // A failed rating shows neither the spinner nor the thanks, so the player can rate again,
        // and the second try succeeds.
        rate.Rate(4);
        Host.Seconds(0.3f);
        Assert.False(rate.loading.activeSelf || rate.thankYou.activeSelf);
        WebRequest.DefaultWebProxy = new WebProxy(server.Urls.First());
        rate.Rate(4);
        Host.Seconds(0.3f);
        Assert.True(rate.thankYou.activeSelf);
        Assert.Equal(new[] { true, true, true, true, false }, rate.stars.Select(s => s.activeSelf));
        // After the thanks the window destroys itself, and a new window for the already rated
        // level removes itself on its first frame, which is why the later RateWindow() compares
        // equal to null.
        Host.Seconds(3.5f);
        Assert.True(rate == null);
        Assert.True(RateWindow() == null);

        // Rebuilding the menu shows that the download counted as one play and that the rating of 4
        // is stored.
        Build();
        Assert.Equal("1", uploader.levelsTable.GetChild(0).Find("pcount").GetComponent<Text>().text);
        Assert.Equal(4, uploader.levelsTable.GetChild(0).Find("rating").Cast<Transform>().Count(s => s.GetChild(0).gameObject.activeSelf));
    }

    /// <summary>
    /// Builds an inactive window, fills in the star, loading and thanks references, then activates
    /// it and runs one frame so its startup logic has run before the caller looks at it.
    /// </summary>
    static RateLevel RateWindow()
    {
        GameObject window = Off("Rate", null, typeof(enablingSizeAnim), typeof(Animation));
        var rate = window.AddComponent<RateLevel>();
        rate.stars = Enumerable.Range(0, 5).Select(i => Off("Star" + i, null)).ToArray();
        rate.loading = Off("Wait", null);
        rate.thankYou = Off("Thanks", null);
        window.SetActive(true);
        Host.Frame();
        return rate;
    }
}
