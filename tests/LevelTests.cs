/*
 * Checks one full playthrough of a ready level. Three parts are dragged into three slots, and Play
 * assembles a Car held by joints. The finish trigger starts a 3-second countdown, and the
 * clear-level panel appears once it runs out, with no errors recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void BuildAVehicleAndDriveItToTheFinish()
    {
        LevelScene level = ReadyLevel();
        for (int i = 0; i < 3; i++) LevelScene.Drag(level.parts[i], level.slots[i].gameObject);
        Assert.Equal(3, Massive.matches);
        Host.Frame();

        level.massive.Play();
        Host.Frame();
        Transform car = GameObject.Find("Car").transform;
        Assert.Equal(3, car.childCount);
        Assert.Equal(new Vector3(1.32f, 5, 0), car.GetChild(1).position);
        Assert.Equal(2, car.GetChild(1).gameObject.GetComponents<FixedJoint2D>().Length);
        Assert.False(level.panel.activeSelf);
        Assert.True(level.playButtons.activeSelf);

        GameObject front = car.GetChild(2).gameObject;
        // Calls the finish trigger handler directly with the front part's collider instead of
        // waiting for a physics contact.
        level.finish.SendMessage("OnTriggerStay2D", front.GetComponent<Collider2D>());
        Assert.Equal("3", level.count.text);
        Host.Seconds(3.1f);
        Assert.True(level.clearLevel.activeSelf);
        Assert.True(Finish.finished);
        Assert.False(Massive.isPlaying);
        Assert.Empty(Host.errors);
    }
}
