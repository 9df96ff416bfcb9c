/*
 * Checks one mission against static run state each time MissionsController calls it, which is
 * every frame. Time missions use Timer.time and Finish.finished, Bonuses missions use
 * Array.checkBonuses and Finish.isRun, and CountDetails missions use Massive.isPlaying and
 * detailCount. A passed Time or Bonuses mission swaps its sprites, shows a notification and
 * removes its own component. A CountDetails mission keeps its component and stores the result in
 * passed. isFail limits each fail notice to once per run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Mission : MonoBehaviour
{
    public enum MissionType
    {
        Time,
        CountDetails,
        Bonuses,
    }
    public MissionType missionType;

    public int countBonuses;
    public int countDetails;
    public Sprite checkOut;
    public Sprite background;
    public Sprite checkIn;
    public Sprite grayGround;
    /// <summary>
    /// Time limit in Timer.time units, set from code rather than in the Inspector.
    /// </summary>
    [HideInInspector]
    public int time;
    public Notifications notifications;
    public string missionText;
    /// <summary>
    /// check marks a CountDetails mission as decided for this run. Massive.Restart clears it along
    /// with isFail.
    /// </summary>
    public bool check = false, passed = false;
    public bool isFail;
    public void MissionCheck()
    {
        if (missionType == MissionType.Time)
        {
            if (Timer.time <= time && Finish.finished)
            {
                transform.GetComponent<Image>().sprite = background;
                transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                notifications.ShowNotification(missionText);
                // Once removed, the component drops out of MissionsController's checks, and
                // MissionsProgress counts the child as passed.
                Destroy(this);
            }
            else if (Massive.isPlaying && Timer.time > time && !isFail)
            {
                notifications.ShowFailNotification(missionText);
                isFail = true;
            }
        }
        else if (missionType == MissionType.Bonuses)
        {
            // The counts must match exactly. With countBonuses set to 3, a count of 4 does not
            // pass.
            if (Array.checkBonuses == countBonuses)
            {
                transform.GetComponent<Image>().sprite = background;
                transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                notifications.ShowNotification(missionText);
                Destroy(this);
            }
            else if (Finish.isRun && !isFail)
            {
                notifications.ShowFailNotification(missionText);
                isFail = true;
            }
        }
        else if (missionType == MissionType.CountDetails)
        {
            if (!check && Massive.isPlaying)
            {
                // Decided once, on the first check while playing. With countDetails set to 5, a
                // car of 5 parts passes and a car of 6 fails.
                if (Massive.detailCount <= countDetails)
                {
                    transform.GetComponent<Image>().sprite = background;
                    transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                    notifications.ShowNotification(missionText);
                    passed = true;
                    check = true;
                }
                else if (!isFail)
                {
                    transform.GetComponent<Image>().sprite = grayGround;
                    transform.Find("Image").GetComponent<Image>().sprite = checkIn;
                    notifications.ShowFailNotification(missionText);
                    check = true;
                    passed = false;
                    isFail = true;
                }
            }
        }
    }
}
