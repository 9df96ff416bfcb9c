/*
 * Withdraws a published level from the online list. It posts the level's file name to a server,
 * removes its own list row, lowers the saved publish count, and marks the local level entry as not
 * uploaded again.
 */
using System.Collections.Specialized;
using System.Net;
using UnityEngine;

public class deleteLevel : MonoBehaviour
{
    private CreateLevel createLevel;

    private void Start()
    {
        createLevel = GameObject.Find("Canvas").transform.Find("Sandbox").GetComponent<CreateLevel>();
    }

    public void Delete()
    {
        // Without a connection, only the loading indicator is hidden.
        if (tryConnection.isInternet() == false)
        {
            transform.Find("loading").gameObject.SetActive(false);
            return;
        }
        string name = transform.Find("name").GetComponent<UnityEngine.UI.Text>().text;
        int id = transform.Find("id").GetComponent<Id>().id;
        NameValueCollection nvc = new NameValueCollection();
        // The posted name is the id, a ], then the shown name and .level; for example, id 5 with
        // the name Cave gives 5]Cave.level.
        nvc.Add("name", id + "]" + name + ".level");
        print("Deleting:" + id + "]" + name + ".level");
        // UploadValues blocks until the request finishes, and a failure throws before the row is
        // removed.
        WebClient client = new WebClient();
        client.UploadValues("http://levels.example/unvisible.php", "POST", nvc);
        Destroy(gameObject);
        Table_loader.publishCount--;
        PlayerPrefs.SetInt("publishCount", Table_loader.publishCount);

        // If GetLevel fails for an id that is not in the local list, the exception is caught and
        // only a message is printed.
        try
        {
            createLevel.GetLevel(id).transform.Find("upok").gameObject.SetActive(false);
            createLevel.GetLevel(id).transform.Find("upload").gameObject.SetActive(true);
        }
        catch
        {
            print("Level is not found.");
        }
    }
}
