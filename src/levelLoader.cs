/*
 * Downloads a chosen online level into persistent data and opens it. LoadLev plays an effect and
 * starts Load, which reads the level's name and id from child objects and checks that the file
 * name stays inside the data folder. It then reports a play, fetches the .level file and the
 * optional .miss and .blocks files, records the name, flags the level as online and loads the
 * sandboxloader scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Collections.Specialized;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class levelLoader : MonoBehaviour {

    public void LoadLev()
    {
        effectPlay.instance.Play();

        StartCoroutine(Load());
    }

   public IEnumerator Load()
    {
        if (!tryConnection.isInternet())
        {
            yield break;
        }
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
        // The downloads below block the main thread, so waiting for the end of the frame lets the
        // loading panel appear first.
        yield return new WaitForEndOfFrame();
        string levelname = transform.Find("name").GetComponent<Text>().text;
        int id = transform.Find("id").GetComponent<Id>().id;
        string newlevelname = id.ToString() + "]" + levelname;
        // If the check fails, the panel is hidden and Load stops before anything is requested.
        if (!IsInsideDataPath(newlevelname + ".level"))
        {
            GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(false);
            yield break;
        }
        WebClient webClient = new WebClient();
        try
        {
            // The play count is posted before the download. A failure in either hides the panel
            // and stops Load, whereas missions and blocks may be absent.
            ChangePlayCount(id);

            print("http://levels.example/levels/" + newlevelname.Replace("]", "%5d"));

            // The "]" is percent-encoded in the URL but kept as is in the local file name.
            webClient.DownloadFile
            (
                "http://levels.example/levels/" +
                newlevelname.Replace("]", "%5d") + ".level",
                Application.persistentDataPath + "/" +
                newlevelname + ".level"
            );
        }
        catch
        {
            GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(false);
            yield break;
        }
        try
        {
            webClient.DownloadFile
            (
              "http://levels.example/levels/" +
              newlevelname.Replace("]", "%5d") + ".miss",
              Application.persistentDataPath + "/" +
              newlevelname + ".miss"
            );
        }
        catch
        {
            print("Level without missions.");
        }
        try
        {
            webClient.DownloadFile
            (
              "http://levels.example/levels/" +
              newlevelname.Replace("]", "%5d") + ".blocks",
              Application.persistentDataPath + "/" +
              newlevelname + ".blocks"
            );
        }
        catch
        {
            print("Level without blocks.");
        }

        SavingSandboxLevel.levelName = id.ToString() + "]" + levelname;
        RateLevel.isOnline = true;
        SceneManager.LoadScene("sandboxloader");
    }

    private static bool IsInsideDataPath(string fileName)
    {
        // The base path ends in exactly one separator, so a sibling folder whose name merely
        // starts the same, such as data2 beside data, fails the prefix test.
        string basePath = Path.GetFullPath(Application.persistentDataPath)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }

    void ChangePlayCount(int id)
    {
        NameValueCollection nvc = new NameValueCollection();

        nvc.Add("id", id.ToString());

        WebClient client = new WebClient();

        client.UploadValues(new System.Uri("http://levels.example/update.php"), "POST", nvc);
    }
}
