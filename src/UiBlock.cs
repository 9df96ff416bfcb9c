/*
 * Shows and edits a counter for one block id, stored in Blocks_manager.blocks. Start reads the
 * stored count; Add and Remove change it by one within 0 to 45, write it back and call
 * Blocks_manager.Save after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBlock : MonoBehaviour
{
    private Blocks_manager blocks_Manager;
    public Text text;//Counter
    public int count = 0;
    private int id;


    private void Start()
    {
        // The counter text is shown only for a stored count above 0; otherwise it keeps its state
        // from the scene.
        id = GetComponent<Id>().id;
        blocks_Manager = GameObject.Find("Blocks_manager").GetComponent<Blocks_manager>();
        if (blocks_Manager.blocks.ContainsKey(id))
        {
            count = blocks_Manager.blocks[id];
            print(count);
            if (count > 0)
            {
                text.gameObject.SetActive(true);
                text.text = count.ToString();
            }
        }
    }

    public void Add()
    {
        // From 45, Add returns at once: nothing changes and nothing is saved.
        if (count >= 45)
            return;
        count++;
        if (blocks_Manager.blocks.ContainsKey(id))
        {
            blocks_Manager.blocks[id] = count;
        }
        else
        {
            blocks_Manager.blocks.Add(id, count);
        }
        text.gameObject.SetActive(true);
        text.text = count.ToString();

        blocks_Manager.Save();
    }

    public void Remove()
    {
        // A count of 1 or less drops to 0 and hides the text. From 1, Remove stores 0; from 0 it
        // stores 0 again and still saves.
        if (count > 1)
        {
            count--;
            if (blocks_Manager.blocks.ContainsKey(id))
            {
                blocks_Manager.blocks[id] = count;
            }
            else
            {
                blocks_Manager.blocks.Add(id, count);
            }

            text.gameObject.SetActive(true);
            text.text = count.ToString();
            blocks_Manager.Save();
        }
        else
        {
            count = 0;
            if (blocks_Manager.blocks.ContainsKey(id))
            {
                blocks_Manager.blocks[id] = count;
            }
            else
            {
                blocks_Manager.blocks.Add(id, count);
            }
            blocks_Manager.Save();
            text.gameObject.SetActive(false);
        }

    }



}
