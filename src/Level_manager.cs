/*
 * Persists the shared name-to-stars table in PlayerPrefs as one JSON record per slot, under keys
 * "level0", "level1" and up. Saving writes entries in dictionary order and does nothing in sandbox
 * mode. Load reads slots 0–29 back, replacing the stars for names already present.
 */
using UnityEngine;
using System.Collections.Generic;
public class Level_manager : MonoBehaviour {

    public static Dictionary<string, int> levels = new Dictionary<string, int>();

    public bool isSandbox;

    [System.Serializable]
    private class LevelDictionary
    {
        public string levelName;
        public int levelStars;
    }

    /// <summary>
    /// Thirty slots bound Load, and Saving indexes the same array once per entry, so it must see at
    /// most 30 entries.
    /// </summary>
    string[] json = new string[30];

    public void Saving()
    {
        if(isSandbox)
        {
            return;
        }
        
        int i = 0;
        foreach (var pair in levels)
        {
            LevelDictionary ldic = new LevelDictionary();

            ldic.levelName = pair.Key;
            ldic.levelStars = pair.Value;

            json[i] = JsonUtility.ToJson(ldic);
            PlayerPrefs.SetString("level" + i, json[i]);

            i++;
        }
    }
    public void Load()
    {
        for (int i = 0; i < json.Length; i++)
        {
            json[i] = PlayerPrefs.GetString("level" + i);
            LevelDictionary ld = JsonUtility.FromJson<LevelDictionary>(json[i]);
            if(ld != null)
            {
                if(levels.ContainsKey(ld.levelName))
                {
                    levels[ld.levelName] = ld.levelStars;
                    continue;
                }

                levels.Add(ld.levelName, ld.levelStars);
            }
        }
    }
}
