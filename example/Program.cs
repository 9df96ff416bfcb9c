/*
 * The start: one level played as Unity would run it. It builds the level scene, drags parts from
 * the holder onto the grid, presses Play, and drives the car into the finish.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Reset comes first, so objects, time, PlayerPrefs and logs start empty. quiet then keeps
        // Debug output in Host.log only, so the console shows just the lines below.
        Host.Reset();
        Host.quiet = true;
        LevelScene level = LevelScene.Build();
        Host.Frame();
        // Waits at most 1000 frames (20 s at 0.02 s each) for the panel to switch on, then runs
        // one frame more.
        for (int i = 0; i < 1000 && !level.panel.activeSelf; i++) Host.Frame();
        Host.Frame();
        Console.WriteLine("Camera intro over after " + Time.time + " s: the building panel shows");

        for (int i = 0; i < 3; i++)
        {
            // Part i goes to slot i, so the three parts fill slots 1 to 3 of the six.
            LevelScene.Drag(level.parts[i], level.slots[i].gameObject);
            Console.WriteLine("Dragged a part onto slot " + level.slots[i].number + ": parts placed = " + Massive.matches);
        }
        Host.Frame();

        level.massive.Play();
        Host.Frame();
        // Build does not make Car. It is looked up by name after Play and one frame.
        GameObject car = GameObject.Find("Car");
        Console.WriteLine("Play: the car has " + car.transform.childCount + " parts");
        foreach (Transform part in car.transform)
        {
            var joints = part.gameObject.GetComponents<FixedJoint2D>();
            Console.WriteLine("  " + part.name + " at " + part.position + ", joined to "
                + string.Join(", ", joints.Select(j => j.connectedBody.transform.position.ToString())));
        }

        // The last child is moved onto the finish, and the trigger message is sent by name rather
        // than raised by a collision.
        GameObject front = car.transform.GetChild(car.transform.childCount - 1).gameObject;
        front.transform.position = level.finish.transform.position;
        level.finish.SendMessage("OnTriggerStay2D", front.GetComponent<Collider2D>());
        Console.WriteLine("The car reaches the finish: countdown " + level.count.text);
        // Each pass runs 1.02 s, which is 51 frames of 0.02 s. There are at most four passes, and
        // the loop stops once the level-cleared panel is on.
        for (int second = 0; second < 4 && !level.clearLevel.activeSelf; second++)
        {
            Host.Seconds(1.02f);
            Console.WriteLine("  countdown " + level.count.text);
        }
        Console.WriteLine("Level cleared panel shown: " + level.clearLevel.activeSelf + ", finished: " + Finish.finished);
    }
}
