/*
 * Each time it is enabled, shows the share of passed missions as a rounded percentage and as a
 * fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsProgress : MonoBehaviour
{
    Text percent;
    Image fill;
    Transform missionsList;
    void Awake()
    {
        percent = transform.Find("text").GetComponent<Text>();
        fill = transform.Find("fill").GetComponent<Image>();
        missionsList = transform.parent.Find("Missions_list");
    }
    void OnEnable()
    {
        float value = 0;
        float filled = 0;
        float passes = 0;
        for (int i = 0; i < missionsList.childCount; i++)
        {
            // A child with no Mission counts as passed, because passed Time and Bonuses missions
            // remove their component. For example, 3 of 4 gives a fill of 0.75 and "75% done".
            if (missionsList.GetChild(i).GetComponent<Mission>() == null || missionsList.GetChild(i).GetComponent<Mission>().passed)
            {
                passes++;
            }
        }
        value = passes / missionsList.childCount * 100;
        filled = passes / missionsList.childCount;
        percent.text = Mathf.Round(value) + "% done";
        fill.fillAmount = filled;
    }
}
