/*
 * Fetches, displays, searches, uploads and downloads shared levels through a remote level server,
 * using blocking WebClient calls inside coroutines. Each request replaces the shared rows buffer
 * with the newline-split response. ShowList, ShowAuthorList or SearchList then turn every row into
 * a prefab in levelsTable or levelsAuthorTable, one per frame. The public list is paged: scrollid
 * is the next offset, advanced by showCount after each LevelList request, and DynamicLoading
 * requests the next page near the scroll end unless search results are showing. Search results and
 * author levels are requested without an offset.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.IO;
public class uploadLevel : MonoBehaviour
{
    //the name level
    public string levelName;
    //rows levels
    public string[] rows;
    //table levels transform
    public Transform levelsTable;
    //table Author levels transform
    public Transform levelsAuthorTable;
    //prefab level
    public GameObject levelPrefab;
    //prefab Author level
    public GameObject levelAuthorPrefab;
    //show count levels
    public int showCount = 10;
    //Main Scrollbar
    public Scrollbar scrollbar;
    //offset of the next levels page
    private int scrollid;
    //loading
    public GameObject loading;
    //loading
    public GameObject authorLoading;
    //publishCount
    public Text publishCount;
    public GameObject internetError;
    public GameObject internetErrorAuthor;
    public InputField searchName;
    public InputField searchAuthor;
    public CreateLevel createLevel;

    /// <summary>
    /// Posted as the type field of every LevelList request; set by Sort.
    /// </summary>
    int  sortType;
    //search results are not paged
    bool searching;

    //dynamic loading levels
    public void DynamicLoading()
    {
        //when scrollbar <= 0.2 then begin load levels
        if (scrollbar.value <= 0.2f && rows.Length > 1 && !searching)
        {
            // A response holding one empty line splits into a single element, so rows.Length > 1
            // stops further paging once the server returns nothing.
            StartCoroutine(LevelList(scrollid, showCount));
        }
    }

    public void Sort(int type){
        sortType = type;
        Refresh();
    }

    public void Refresh()
    {
        //delete all levels
        for(int i = 0; i < levelsTable.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            Destroy(levelsTable.GetChild(i).gameObject);
        }
        // Table height restarts at zero because each shown level adds 125 to it.
        levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);
        // Paging restarts from the first row with the current sortType.
        scrollid = 0;
        StartCoroutine(LevelList(scrollid, showCount));
    }

    public void AuthorRefresh()
    {
        // The author list is keyed by the login stored in PlayerPrefs; without that key, GetString
        // returns an empty string, which is sent as the author.
        if (!tryConnection.isInternet())
        {
            internetErrorAuthor.SetActive(true);
            return;
        }
        else
        {
            internetErrorAuthor.SetActive(false);
        }

        //delete all levels
        for (int i = 0; i < levelsAuthorTable.childCount; i++)
        {
            Destroy(levelsAuthorTable.GetChild(i).gameObject);
        }
        levelsAuthorTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        StartCoroutine(LevelAuthorList(PlayerPrefs.GetString("login")));
    }

    void Start()
    {
        //level download
        StartCoroutine(LevelList(scrollid, showCount));
        // GetInt returns 0 when no publish count has been stored.
        publishCount.text = "Published " + PlayerPrefs.GetInt("publishCount") + "/10";

        LoadAuthorLevels();
    }

    void LoadAuthorLevels()
    {
        if (!tryConnection.isInternet())
        {
            internetErrorAuthor.SetActive(true);
            return;
        }
        else
        {
            internetErrorAuthor.SetActive(false);
        }

        // Unlike AuthorRefresh, nothing is requested until a login has been stored.
        if (PlayerPrefs.HasKey("login"))
        {
            print("Login:" + PlayerPrefs.GetString("login"));
            StartCoroutine(LevelAuthorList(PlayerPrefs.GetString("login")));
        }
    }
    //close loading
    IEnumerator CloseLoading()
    {
        // Hides both indicators after half a second, whichever list finished.
        yield return new WaitForSeconds(0.5f);
        loading.SetActive(false);
        authorLoading.SetActive(false);
    }

    //show level list
    IEnumerator ShowList()
    {

        // Expected row layout: field 0 is the id, "]" and the file name, then the author, a number
        // divided by field 5 to get the stars, pcount, date, and field 5.
        foreach (string row in rows)
        {

            // A response ending with a newline leaves a trailing empty row, which ends the list
            // and closes the indicator.
            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            // The separator is a regular expression, so the dot matches any single character
            // between two exclamation marks.
            string[] levelInfo = Regex.Split(row, "!.!");

            Transform level = Instantiate(levelPrefab, levelsTable).transform; 

            //cut author
            var ind = levelInfo[0].IndexOf("]");
            // For "12]Bridge.level", ind is 2, the id is 12 and the shown name is "Bridge", cut at
            // the last dot.
            var name = levelInfo[0].Substring(ind + 1);

            int dotIndex = name.LastIndexOf(".");

            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));

            //create level

            Transform rate = level.Find("rating");

            // Field 2 is divided by field 5, which is clamped so the divisor is never below 1;
            // e.g. 14 / 3 = 4.67 rounds to 5. At most five stars are lit, and a result of 0 lights
            // none.
            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) * 1f   ));

            if (rating > 0)
            {
                for(int i = 0; i < Mathf.Clamp(rating,1,5); i++){
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                 }
            }


            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];
            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];

            // Each item adds 125 to the table height so the scroll range grows with the list, and
            // waiting a frame per item spreads instantiation over frames.
            levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsTable.GetComponent<RectTransform>().sizeDelta.y + 125f);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    //show author level list
    IEnumerator ShowAuthorList()
    {
        // Same row parsing and star rule as ShowList, but into the author table with the author
        // prefab.
        foreach (string row in rows)
        {
            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            string[] levelInfo = Regex.Split(row, "!.!");

            Transform level = Instantiate(levelAuthorPrefab, levelsAuthorTable).transform;

            //cut author
            var ind = levelInfo[0].IndexOf("]");
            var name = levelInfo[0].Substring(ind + 1);

            int dotIndex = name.LastIndexOf(".");

            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));

            //create level

            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];

            Transform rate = level.Find("rating");

            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) * 1f));

            if (rating > 0)
            {
                for (int i = 0; i < Mathf.Clamp(rating, 1, 5); i++)
                {
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                }
            }

            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];

            levelsAuthorTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsAuthorTable.GetComponent<RectTransform>().sizeDelta.y + 125f);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    //load levels
    public IEnumerator LevelList(int start, int count)
    {
        // Without a connection, only the error panel is shown and scrollid is not advanced.
        if (!tryConnection.isInternet())
        {
            internetError.SetActive(true);
            yield break;
        }
        else
        {
            internetError.SetActive(false);
        }

        // searching is cleared so DynamicLoading may page again after a search.
        loading.SetActive(true);
        searching = false;


        // Yielding to the end of the frame lets the loading indicator be drawn before the
        // synchronous request blocks the main thread.
        yield return new WaitForEndOfFrame();
        NameValueCollection formValues = new NameValueCollection();
        formValues.Add("start", start.ToString());
        formValues.Add("count", count.ToString());
        // Posted fields are the start offset, the page size and the sort type.
        formValues.Add("type", sortType.ToString());
        //donwload levels
        WebClient Client = new WebClient();
        var response = System.Text.Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/show.php"), "POST", formValues));
        // The newline-split response replaces rows before the display coroutine reads it.
        rows = response.Split('\n');
        // The offset advances by showCount whether or not the page came back full, e.g. 0, 10, 20
        // with the default size.
        scrollid += showCount;
        StartCoroutine(ShowList());
    }

    public IEnumerator LevelAuthorList(string author)
    {
        // Only the author name is posted, with no offset or count, and scrollid is left alone.
        if (!tryConnection.isInternet())
        {
            internetError.SetActive(true);
            yield break;
        }
        else
        {
            internetError.SetActive(false);
        }
        authorLoading.SetActive(true);


        yield return new WaitForEndOfFrame();
        NameValueCollection formValues = new NameValueCollection();
        formValues.Add("author", author);
        //donwload levels
        WebClient Client = new WebClient();
        var response = System.Text.Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/author.php"), "POST", formValues));
        rows = response.Split('\n');
        StartCoroutine(ShowAuthorList());
    }

    /// <summary>
    /// Type 0 searches by level name and 1 by author, and the number is also posted as the search
    /// type; other values do nothing.
    /// </summary>
    public void Searches(int type)
    {
        switch (type)
        {
            case 0: StartCoroutine(Search(searchName.text,0)); break;
            case 1: StartCoroutine(Search(searchAuthor.text, 1)); break;
        }
    }

    /// <summary>
    /// Each case clears its own search field, then reloads the first page of the public list into
    /// levelsTable; LevelList resets searching.
    /// </summary>
    public void CancelSearch(int type)
    {
        switch (type)
        {
            case 0:
                searchName.text = string.Empty;
                scrollid = 0;
                levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                for (int i = 0; i < levelsTable.childCount; i++)
                {
                    Destroy(levelsTable.GetChild(i).gameObject);
                }
                StartCoroutine(LevelList(scrollid, showCount));
                break;
            case 1:
                searchAuthor.text = string.Empty;
                scrollid = 0;
                levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                for (int i = 0; i < levelsTable.childCount; i++)
                {
                    Destroy(levelsTable.GetChild(i).gameObject);
                }
                StartCoroutine(LevelList(scrollid, showCount));
                break;
        }
    }

    public IEnumerator Search(string name, int type)
    {
        // With no connection, the error panel is shown and the current list is left in place.
        if (!tryConnection.isInternet())
        {
            internetError.SetActive(true);
            yield break;
        }
        
        loading.SetActive(true);
        // Set before the request so DynamicLoading cannot append a page onto the results.
        searching = true;

        WebClient Client = new WebClient();

        yield return new WaitForEndOfFrame();
        NameValueCollection formValues = new NameValueCollection();
        formValues.Add("name",name);
        formValues.Add("type", type.ToString());
        //donwload levels
        var response = System.Text.Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/search.php"), "POST", formValues));
        rows = response.Split('\n'); 
        StartCoroutine(SearchList());
    }

    IEnumerator SearchList(){
        // Clears the table before listing results, then parses rows exactly as ShowList does.
        levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        //delete all levels
        for (int i = 0; i < levelsTable.childCount; i++)
        {
            Destroy(levelsTable.GetChild(i).gameObject);
        }
        foreach (string row in rows)
        {

            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            string[] levelInfo = Regex.Split(row, "!.!");

            Transform level = Instantiate(levelPrefab, levelsTable).transform; 

            //cut author
            var ind = levelInfo[0].IndexOf("]");
            var name = levelInfo[0].Substring(ind + 1);

            int dotIndex = name.LastIndexOf(".");

            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));

            //create level

            Transform rate = level.Find("rating");

            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) * 1f   ));

            if (rating > 0)
            {
                for(int i = 0; i < Mathf.Clamp(rating,1,5); i++){
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                 }
            }


            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];
            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];

            levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsTable.GetComponent<RectTransform>().sizeDelta.y + 125f);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    //level upload
    public string Upload(string levelname, string author)
    {
        print("Uploaded: " + levelname);
        WebClient Client = new WebClient();

        // The extension is taken from the last dot, so only names ending in .level post the
        // metadata form; the file itself is uploaded in every case.
        int ind = levelname.LastIndexOf('.');

        if (levelname.Substring(ind) == ".level") { 
            NameValueCollection formValues = new NameValueCollection();
            formValues.Add("author", author);
            // The name is sent without its leading id and "]"; with no "]", IndexOf gives -1 and
            // the whole name is sent.
            formValues.Add("name", levelname.Substring(levelname.IndexOf("]") + 1));
            Client.UploadValues(new Uri("http://levels.example/uploadLevel.php"), "POST", formValues); 
            // The shared counter is stored in PlayerPrefs so Start can show it next time.
            Table_loader.publishCount++;
            PlayerPrefs.SetInt("publishCount",Table_loader.publishCount);
            publishCount.text = "Published " + Table_loader.publishCount + "/10";
        }


        // The file is read from persistentDataPath, and the server's reply text is returned to the
        // caller after the local levels are saved.
        var response = Encoding.UTF8.GetString(Client.UploadFile("http://levels.example/uploadLevel.php", "POST", Application.persistentDataPath+ "/" +  levelname));
        createLevel.SaveLevels();
        return response;
    }

    //load level
    void Load(string levelname)
    {
        string target = Application.persistentDataPath + "/" + levelname;
        // Names that resolve outside persistentDataPath, such as ones containing "../", are
        // refused before any download.
        if (!IsInsideFolder(Application.persistentDataPath, target))
        {
            print("Invalid level name: " + levelname);
            return;
        }
        WebClient Client = new WebClient();
        print("http://levels.example/levels/" + levelname.Replace("]", "%5d"));
        // "]" is percent-encoded as %5d in the request path, and the download is written to the
        // checked target path.
        Client.DownloadFile("http://levels.example/levels/" + levelname.Replace("]", "%5d"), target);

    }

    /// <summary>
    /// Both paths are made absolute and normalised by GetFullPath; the trailing separator keeps a
    /// sibling such as "/data2/x" from matching the base "/data". The ordinal comparison is
    /// case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

}
