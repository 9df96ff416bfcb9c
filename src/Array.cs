/*
 * Builds, saves and reloads the list of missions attached to a sandbox level. Create(int) reads
 * the type from the typeMission dropdown and the number from the value field, formats a caption,
 * spawns a mission prefab under missionsSpawn and, unless a load is running, rewrites the level's
 * .miss file. Saving walks the spawned children in order and writes one JSON line per mission.
 * Load replays each line through the same dropdown, field and Create(int). Three flags allow one
 * mission of each type, and Delete removes only the last spawned mission.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class Array:MonoBehaviour  {

    /// <summary>
    /// One line of the .miss file: missionType holds the MissionType number and value holds the
    /// seconds, detail count or bonus count, e.g. {"missionType":0,"value":90} for a 90-second time
    /// mission.
    /// </summary>
    [Serializable]
    class sMission{
        public int missionType;
        public int value;
    }

    /// <summary>
    /// These numbers are written to the file and assigned straight to typeMission.value on load, so
    /// the dropdown options must stay in this order.
    /// </summary>
    public enum MissionType
	{ 
		Time = 0,
		CountDetails = 1,
		Bonuses = 2
    }

    [Header("Missions gameobjects")]
    public Transform missionsSpawn;
    public GameObject mission;

    [Header("Mission text")]
    public string missionText;
    public MissionType missionType;
    public Dropdown typeMission;
    public InputField value;

    [Header("Time")]
    public int time;
    [Header("Details")]
    public int detailCount;
    [Header("Details")]
    public int bonusesCount;

    /// <summary>
    /// Reset to zero each time this component starts.
    /// </summary>
    public static int checkBonuses;

    /// <summary>
    /// Set when Create(int) adds a mission of that type, after which it refuses a second one;
    /// Delete clears a flag only for the type of the mission it removes.
    /// </summary>
    bool isTime;
    bool isDetails;
    bool isBonuses;

    /// <summary>
    /// When set, Start loads the saved missions and Create(int) skips saving, so the file is not
    /// rewritten while it is being read back; Load clears it when done.
    /// </summary>
    public bool loadMissions;

	void Start(){
        checkBonuses = 0;
        if (loadMissions)
        {
            Load();
        }	
	}

	/// <summary>
	/// Spawns a mission from the inspector fields (missionText, missionType and time, detailCount
	/// or bonusesCount) without checking duplicates, setting the flags or saving.
	/// </summary>
	public void Create(){
		Transform mis = Instantiate(mission,missionsSpawn,true).transform;
		mis.Find("text").GetComponent<Text>().text = missionText;

		mis.parent = missionsSpawn;
		// Instantiating with worldPositionStays true adjusts local scale to keep the prefab's
		// world size, so the scale is reset to match the spawn parent.
		mis.localScale = new Vector3(1,1,1);
		Mission mi = mis.GetComponent<Mission>();
		mi.notifications = gameObject.GetComponent<Notifications>();
		mi.missionText = missionText;
		switch(missionType){
			case MissionType.Time: mi.missionType = Mission.MissionType.Time;
				mi.time = time;
				break;
			case MissionType.CountDetails: mi.countDetails = detailCount; 
				mi.missionType = Mission.MissionType.CountDetails;
				break;
			case MissionType.Bonuses: mi.countBonuses = bonusesCount; 
				mi.missionType = Mission.MissionType.Bonuses;
				break;
		}
	}

    //saving
    public void Saving()
    {
        //saving field`s
        if (!File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss")) { File.Create(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss").Dispose(); }

        // One row per child in sibling order, and each child must carry a Mission component; with
        // no children the file is rewritten empty.
        string[] row = new string[missionsSpawn.childCount];

        for(int i = 0; i < missionsSpawn.childCount;i++){  
            Mission mis = missionsSpawn.GetChild(i).GetComponent<Mission>();
            sMission mi = new sMission();
            switch (mis.missionType)
            {
                case Mission.MissionType.Time:
                    mi.missionType = (int)MissionType.Time;
                    mi.value = mis.time;
                    break;
                case Mission.MissionType.CountDetails:
                    mi.missionType = (int)MissionType.CountDetails;
                    mi.value = mis.countDetails;
                    break;
                case Mission.MissionType.Bonuses:
                    mi.missionType = (int)MissionType.Bonuses;
                    mi.value = mis.countBonuses;
                    break;
            }
            row[i] = JsonUtility.ToJson(mi);
        }

        // WriteAllLines replaces the whole file, so the saved list mirrors the current children.
        File.WriteAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss", row);
    }

    public void Load()
    {
        string[] rows;
        if (File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss"))
        {
            rows = File.ReadAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss");
        }
        else
        {
            print("No missions.");
            loadMissions = false;
            return;
        }

        for (int i = 0; i < rows.Length; i++)
        {
            // Each row is pushed through the UI inputs because Create(int) reads the dropdown and
            // value field rather than its argument.
            sMission field = JsonUtility.FromJson<sMission>(rows[i]);
            value.text = field.value.ToString();
            typeMission.value = field.missionType;
            Create(typeMission.value);
        }

        // Clearing the field and the flag leaves the editor ready for manual entry, and each
        // manual entry saves again.
        value.text = string.Empty;
        loadMissions = false;
    }

	public void Create(int type){

        ErrorCatcher errorC = GameObject.Find("Error_manager").GetComponent<ErrorCatcher>();
        // An empty value is rejected before any parsing; text that is not an integer makes
        // Convert.ToInt32 throw.
        if (value.text.Length <= 0) { errorC.Error("Please enter a valid value."); return; }

		// The argument is replaced by the dropdown selection.
		type = typeMission.value;

        switch (type)
        {
            case (int)MissionType.Time:
                string m,s;
                // Seconds are shown as zero-padded mm:ss: 90 gives 1 minute and 30 seconds, so the
                // caption is "Win < 01:30 minutes", and 45 gives "Win < 00:45 seconds". The
                // 60-second threshold only picks the unit word.
                if (Convert.ToInt32(value.text) > 59 && isTime == false)
                {
                    if (Convert.ToInt32(value.text) / 60 < 10) { m = "0" + Convert.ToInt32(value.text) / 60; } else { m = "" + Convert.ToInt32(value.text) / 60; }
                    if (Convert.ToInt32(value.text) % 60 < 10) { s = "0" + Convert.ToInt32(value.text) % 60; } else { s = "" + Convert.ToInt32(value.text) % 60; }
                    missionText = "Win < " + m + ":" + s + " minutes";
                    isTime = true;
                }
                else if (isTime == false)
                {
                    if (Convert.ToInt32(value.text) / 60 < 10) { m = "0" + Convert.ToInt32(value.text) / 60; } else { m = "" + Convert.ToInt32(value.text) / 60; }
                    if (Convert.ToInt32(value.text) % 60 < 10) { s = "0" + Convert.ToInt32(value.text) % 60; } else { s = "" + Convert.ToInt32(value.text) % 60; }
                    isTime = true;
                    missionText = "Win < " + m + ":" + s + " seconds";
                }
                else { errorC.Error("You have already added such a time mission."); return; }
                break;
            case (int)MissionType.CountDetails:
                if (isDetails == false)
                {
                    isDetails = true;
                    // The caption shows one more than the entered count, e.g. 5 gives "Details
                    // count < 6", while countDetails below keeps 5.
                    missionText = "Details count < " + (Convert.ToInt32(value.text) + 1f);
                }
                else { errorC.Error("You have already added such a details mission."); return; }
                break;
            case (int)MissionType.Bonuses:
                if (isBonuses == false)
                {
                    isBonuses = true;
                    missionText = "Collect " + Convert.ToInt32(value.text) + " bonuses";
                }
                else { errorC.Error("You have already added such a bonuses mission."); return; }
                break;
        }
        

		// Same spawning steps as Create(), but the counters come from the value field.
		Transform mis = Instantiate(mission,missionsSpawn,true).transform; 

		mis.Find("text").GetComponent<Text>().text = missionText;

		mis.parent = missionsSpawn;
		mis.localScale = new Vector3(1,1,1);
		Mission mi = mis.GetComponent<Mission>();
		mi.notifications = gameObject.GetComponent<Notifications>();
		mi.missionText = missionText;
        switch (type){
			case (int)MissionType.Time: mi.missionType = Mission.MissionType.Time;
				mi.time = Convert.ToInt32(value.text);
				break;
			case (int)MissionType.CountDetails: mi.countDetails = Convert.ToInt32(value.text); 
				mi.missionType = Mission.MissionType.CountDetails;
				break;
			case (int)MissionType.Bonuses: mi.countBonuses = Convert.ToInt32(value.text); 
				mi.missionType = Mission.MissionType.Bonuses;
				break;
        }
        // During Load, saving is skipped because Load is writing back the same rows.
        if (!loadMissions) { Saving(); }

	}

	public void Delete(){
        // With no missions, GetChild(-1) throws and the catch prints a message; any exception from
        // Saving is caught the same way.
        try
        {
            // Only the last spawned mission is removed, and clearing its type's flag lets that
            // type be added again.
            if(missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.Time) { isTime = false; }
            else if (missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.CountDetails) { isDetails = false; }
            else if (missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.Bonuses) { isBonuses = false; }

            // DestroyImmediate removes the child before Saving counts children; a deferred Destroy
            // would still be written to the file.
            DestroyImmediate(missionsSpawn.GetChild(missionsSpawn.childCount-1).gameObject);
            Saving();
        }
		catch{ print("Missions count = 0"); }
	}
}
