/*
 * Saves and loads a sandbox level as a text file named after levelName in the persistent data
 * path, with one JSON line per child of the Map object holding that child's position and block id.
 * Load rebuilds Map from the file and sets the spawn and finish PlayerPrefs flags for any such
 * blocks it finds. Destroying empties the level and clears those flags.
 */
using UnityEngine;
using System.IO;

public class SavingSandboxLevel : MonoBehaviour
{
    public GameObject[] blocksPrefabs;
    /// <summary>
    /// Record for one line; JsonUtility writes it as p, with x and y, plus id.
    /// </summary>
    [System.Serializable]
    class Block
    {
        public Vector2 p;
        public int id;
    }
    /// <summary>
    /// Level name shared across scenes. It prefixes the file name and every PlayerPrefs key for the
    /// level.
    /// </summary>
    public static string levelName;
    private Transform map;
    private Transform[] blocks;
    private string[] json;
    public bool loadLevel;
    //Methods

    private void Awake()
    {

        if (GameObject.Find("Map") == null)
            map = new GameObject("Map").transform;
        else
            map = GameObject.Find("Map").transform;
        if (loadLevel)
            Load();

    }

    public void DestroyAll()
    {
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
        // The delay lets the loading panel appear before the work runs.
        Invoke("Destroying", 0.1f);
    }

    public void SaveAll()
    {
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
        Invoke("Saving", 0.1f);
    }

    private void Destroying()
    {
        PlayerPrefs.DeleteKey(levelName + "spawner");
        PlayerPrefs.DeleteKey(levelName + "finish");
        Destroy(map.gameObject);
        map = new GameObject("Map").transform;
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(false);
    }

    public void Saving()
    {
        if (File.Exists(Application.persistentDataPath + "/" + levelName + ".level") == false)
        {
            File.Create(Application.persistentDataPath + "/" + levelName + ".level").Dispose();
        }
        blocks = new Transform[map.childCount];
        json = new string[map.childCount];
        for (int i = 0; i < map.childCount; i++)
        {
            blocks[i] = map.GetChild(i);
            Block block = new Block();
            // The saved position is the block's final world position, including PlaceCubeNear's
            // offsets, so Load instantiates blocks at it directly.
            block.p = blocks[i].position;
            block.id = blocks[i].GetComponent<Id>().id;
            json[i] = JsonUtility.ToJson(block);


        }
        File.WriteAllLines(Application.persistentDataPath + "/" + levelName + ".level", json);
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(false);
    }
    public void Load()
    {
        // The old Map is replaced even when no file exists, so a new level starts empty.
        Destroy(map.gameObject);
        map = new GameObject("Map").transform;


        if (File.Exists(Application.persistentDataPath + "/" + levelName + ".level"))
        {
            print("Level loaded on:" + Application.persistentDataPath + "/" + levelName);
            json = File.ReadAllLines(Application.persistentDataPath + "/" + levelName + ".level");
        }
        else
        {
            print("New level.");
            return;
        }
        for (int i = 0; i < json.Length; i++)
        {

            Block block = JsonUtility.FromJson<Block>(json[i]);
            switch (block.id)
            {
                case 18: //Spawn
                    PlayerPrefs.SetString(levelName + "spawner", "true");
                    break;
                case 19: //Finish
                    PlayerPrefs.SetString(levelName + "finish", "true");
                    break;
            }
            // Ids index blocksPrefabs, so a saved id reloads as whatever prefab sits at that index
            // in this array.
            Instantiate(blocksPrefabs[block.id], block.p, Quaternion.identity, map);
        }

    }
}
