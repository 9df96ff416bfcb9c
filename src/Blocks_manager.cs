/*
 * Keeps the current level's block inventory as id-to-count pairs, stored one JSON object per line
 * in a file named after SavingSandboxLevel.levelName. Awake loads that file, writes a default
 * inventory when nothing was read, then fills the slots with block instances if isLoad is set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Blocks_manager : MonoBehaviour
{
	[SerializeField]
    class UIBlock
    {
        public int id;
        public int count;
	}
	
	public Dictionary<int, int> blocks = new Dictionary<int, int>();

	public GameObject[] instBlocks;
	public GameObject[] slots;
    public bool isLoad;
	
	void Awake()
	{
		Load();
		// An empty dictionary here means the file was missing or empty, so defaults are saved for
		// later loads.
		if (blocks.Keys.Count == 0)
		{
			blocks.Add(1, 3);
			blocks.Add(2, 2);
			Save();
        }
        if (isLoad) { 
		blockLoader();
        }
    }
    public void Load()
	{
		string[] lines;
		if(File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".blocks"))
		{
			print("Level loaded on:"+ Application.persistentDataPath + "/" + SavingSandboxLevel.levelName);
			lines = File.ReadAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".blocks");
		}
		else
		{
			return;
		}

		for (int i = 0; i < lines.Length; i++)
		{
			UIBlock UI = JsonUtility.FromJson<UIBlock>(lines[i]);
			blocks.Add(UI.id, UI.count);
		}
	}
	
	public void blockLoader()
	{
		int slotId = 0;
		// Each id with a positive count takes the next slot in enumeration order; e.g. {1:3, 2:2}
		// puts three id-1 blocks in slot 0 and two id-2 blocks in slot 1.
		foreach (KeyValuePair<int, int> block in blocks)
		{
			for (int i = 0; i < block.Value; i++)
			{
				Instantiate(instBlocks[PrefabIndex(block.Key)], slots[slotId].transform);
			}
			if (block.Value > 0)
			{
				slotId += 1;
			}
		}
	}
	/// <summary>
	/// Maps a block id to the index of the first prefab whose Id component matches, or -1 when none
	/// does.
	/// </summary>
	int PrefabIndex(int id)
	{
		for(int i = 0; i < instBlocks.Length; i++)
		{
			Id instId = instBlocks[i].GetComponent<Id>();
			if (instId.id == id)
			{
				return i;
			}
		}
		return -1;
	}
	public void Save()
	{
		if (!File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".blocks"))
		{
			File.Create(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".blocks").Dispose();
		}

		var block = new string[blocks.Keys.Count];
		int i = 0;
		foreach(KeyValuePair<int, int> keyValue in blocks)
		{
			UIBlock UI = new UIBlock();
			UI.id = keyValue.Key;
			UI.count = keyValue.Value;
			
			
			block[i] = JsonUtility.ToJson(UI);
			i++;
		}
		File.WriteAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".blocks", block);
	}
}
