/*
 * Resets the statics that missions read when the scene starts and collects the Mission components
 * under missionsSpawn after 0.5 s. From then on it checks each mission every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Array))]
public class MissionsController : MonoBehaviour
{
    public Transform missionsSpawn;
    Mission[] missions = new Mission[0];

    void Start()
    {
        Finish.finished = false;
        Massive.detailCount = 0;
        Array.checkBonuses = 0;
        Timer.time = 0;
        Invoke("LoadMissions", 0.5f);
    }
    void LoadMissions()
    {
        missions = new Mission[missionsSpawn.childCount];
        for (int i = 0; i < missionsSpawn.childCount; i++)
        {
            missions[i] = missionsSpawn.GetChild(i).GetComponent<Mission>();
        }
    }
    void Update()
    {
        for (int i = 0; i < missions.Length; i++)
        {
            // Missions that removed their component, and children without one, are null and
            // skipped.
            if (missions[i] != null)
            {
                missions[i].MissionCheck();
            }
        }
    }
}
