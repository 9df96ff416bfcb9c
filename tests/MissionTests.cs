/*
 * Checks how missions react to static game state in Massive, Finish, Timer and Array, and how the
 * results are shown. Build sets up the notifications, three missions of type Time, CountDetails
 * and Bonuses with limits of 10, 4 and 2, a MissionsController over the list and a Timer. The
 * tests change that state between frames and read the outcome through Shown or through the result
 * panel's stars, texts and saved level entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : SceneTest
{
    Notifications notifications;
    Transform list;
    Mission[] missions;

    void Build()
    {
        // Shown reads the notification's Complete, Fail and text children. The tests expect the
        // notification to be hidden once timeNot, 1 second, has passed.
        GameObject manager = Obj("MissionManager", null, typeof(Notifications), typeof(Array));
        notifications = manager.GetComponent<Notifications>();
        notifications.notification = Obj("Notification", manager.transform).transform;
        foreach (string n in new[] { "Complete", "Fail", "text" }) Obj(n, notifications.notification, typeof(Text));
        notifications.timeNot = 1;
        GameObject panel = Obj("Missions", null);
        list = Obj("Missions_list", panel.transform).transform;
        missions = new[] { Mission.MissionType.Time, Mission.MissionType.CountDetails, Mission.MissionType.Bonuses }.Select(type =>
        {
            GameObject item = Obj(type.ToString(), list, typeof(Image), typeof(Mission));
            Obj("Image", item.transform, typeof(Image));
            Obj("text", item.transform, typeof(Text)).GetComponent<Text>().text = type + " mission";
            var m = item.GetComponent<Mission>();
            m.missionType = type;
            m.missionText = type + " mission";
            m.notifications = notifications;
            m.background = new Sprite();
            m.grayGround = new Sprite();
            m.time = 10;
            m.countDetails = 4;
            m.countBonuses = 2;
            return m;
        }).ToArray();
        // MissionsController is added while the object is inactive so missionsSpawn is set before
        // it starts. Then 0.6 seconds run before any state changes.
        manager.SetActive(false);
        manager.AddComponent<MissionsController>().missionsSpawn = list;
        manager.SetActive(true);
        Obj("Timer", null, typeof(Text), typeof(Timer));
        Host.Seconds(0.6f);
    }

    /// <summary>
    /// Returns none when the notification is hidden; otherwise it returns pass or fail, depending
    /// on whether Complete is active, followed by the text.
    /// </summary>
    string Shown() => notifications.notification.gameObject.activeSelf
        ? (notifications.notification.Find("Complete").gameObject.activeSelf ? "pass " : "fail ") + notifications.notification.Find("text").GetComponent<Text>().text
        : "none";

    [Fact]
    public void MissionsPassAndFailWithTheirNotifications()
    {
        Build();
        Massive.isPlaying = true;
        // Three parts are within the limit of 4, so the CountDetails mission passes.
        Massive.detailCount = 3;
        Host.Frame();
        Assert.True(missions[1].passed);
        Assert.Equal("pass CountDetails mission", Shown());

        // Setting Finish.isRun alone is expected to fail the Bonuses mission.
        Finish.isRun = true;
        Host.Frame();
        Assert.True(missions[2].isFail);
        Assert.Equal("fail Bonuses mission", Shown());

        // A time of 11 exceeds the limit of 10, failing the Time mission. After 1.1 seconds, past
        // timeNot, no notification is shown.
        Timer.time = 11;
        Host.Frame();
        Assert.True(missions[0].isFail);
        Host.Seconds(1.1f);
        Assert.Equal("none", Shown());

        // Finishing in 9 with 2 bonuses is expected to remove the Time and Bonuses missions and to
        // give the first list child the done background.
        Timer.time = 9;
        Finish.finished = true;
        Array.checkBonuses = 2;
        Sprite done = missions[0].background;
        Host.Frame();
        Assert.True(missions[0] == null && missions[2] == null);
        Assert.Same(done, list.GetChild(0).GetComponent<Image>().sprite);
    }

    [Fact]
    public void TooManyPartsFailTheDetailsMission()
    {
        Build();
        Massive.isPlaying = true;
        // Five parts exceed the limit of 4, so the mission fails and shows the gray sprite.
        Massive.detailCount = 5;
        Host.Frame();
        Assert.False(missions[1].passed);
        Assert.Same(missions[1].grayGround, missions[1].GetComponent<Image>().sprite);
        Assert.Equal("fail CountDetails mission", Shown());
    }

    [Fact]
    public void TheResultPanelCountsStarsAndKeepsOnlyTheBest()
    {
        // The active scene is Level, and the result is expected under the Level1 key.
        Host.scenes = new[] { "Menu", "Level" };
        Host.SetScene("Level");
        Build();
        Massive.isPlaying = true;
        Massive.detailCount = 1;
        Timer.time = 9;
        Finish.finished = true;
        Host.Frame();

        // A stored 3 for Level1 beats this run's stars, so it is expected to stay 3.
        Level_manager.levels["Level1"] = 3;
        var manager = Obj("Level_manager", null, typeof(Level_manager)).GetComponent<Level_manager>();
        GameObject result = Obj("Result", list.parent);
        result.SetActive(false);
        GameObject progress = Obj("Progress", list.parent);
        progress.SetActive(false);
        Obj("text", progress.transform, typeof(Text));
        Obj("fill", progress.transform, typeof(Image));
        progress.AddComponent<MissionsProgress>();
        var stars = result.AddComponent<Stars_manager>();
        stars.missionsList = list;
        stars.stars = Enumerable.Range(0, 3).Select(i => Obj("Star" + i, result.transform)).ToArray();
        foreach (GameObject s in stars.stars) s.SetActive(false);
        stars.stats = Enumerable.Range(0, 3).Select(i => Obj("Stat" + i, Obj("Row" + i, result.transform).transform, typeof(Text)).GetComponent<Text>()).ToArray();
        stars.image = Enumerable.Range(0, 3).Select(i => Obj("Icon" + i, result.transform, typeof(Image)).GetComponent<Image>()).ToArray();
        var info = Obj("Info", result.transform, typeof(Text), typeof(CompleteInformation)).GetComponent<CompleteInformation>();
        info.missionsList = list;
        info.missionComplete = true;

        progress.SetActive(true);
        // The 67% figure and the info count of 2 both match two of the three missions being done.
        Assert.Equal("67% done", progress.transform.Find("text").GetComponent<Text>().text);
        result.SetActive(true);
        Host.Seconds(0.2f);
        Assert.Equal("2", info.GetComponent<Text>().text);
        Host.Seconds(0.4f);
        Assert.Equal("CountDetails mission", stars.stats[1].text);
        Assert.Equal(3, Level_manager.levels["Level1"]);
        // The stars appear over time: the first within 0.6 seconds, the second a second later and
        // the third never, for a total of two.
        Assert.True(stars.stars[0].activeSelf);
        Assert.False(stars.stars[1].activeSelf);
        Host.Seconds(1);
        Assert.True(stars.stars[1].activeSelf);
        Host.Seconds(1);
        Assert.False(stars.stars[2].activeSelf);

        // With no stored entry, showing the panel again stores 2, and Load after clearing reads 2
        // back from the save.
        Level_manager.levels.Remove("Level1");
        result.SetActive(false);
        result.SetActive(true);
        Host.Seconds(0.6f);
        Assert.Equal(2, Level_manager.levels["Level1"]);
        Level_manager.levels.Clear();
        manager.Load();
        Assert.Equal(2, Level_manager.levels["Level1"]);
    }
}
