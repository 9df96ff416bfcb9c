/*
 * Keeps the player's level list as table rows saved in PlayerPrefs: a level count plus, for each
 * row index, a name, id, net id, type and published flag. Awake reads the count and Load rebuilds
 * the rows, Check adds a row and saves, and Search filters rows by label. Each row is a copy of
 * the level prefab with children label/Text, id, netid, type, upok and upload, and each one added
 * grows the table height by 120.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Security;
using System.Text.RegularExpressions;

public class CreateLevel : MonoBehaviour {
	
	public static CreateLevel instance;
	public Transform table;
	public GameObject level;
	public InputField levelName;
	public Dropdown levelType;
	/// <summary>
	/// Next id to hand out and the index bound that Load scans; it is static and mirrored in the
	/// levelCount key.
	/// </summary>
	public static int levelCount;

	public InputField searchName;
	public GameObject cancelSearch;

	public Text publishCount;

	public GameObject newLevelButton;

	/// <summary>
	/// Matches rows by net id; on a match it also refreshes the published counter text, and with no
	/// match it returns null.
	/// </summary>
	public GameObject GetLevel(int id){
		for (var i = 0; i < table.childCount; i++) {
			if (table.GetChild(i).Find ("netid").GetComponent<Id> ().id == id) {
				publishCount.text = "Published " + Table_loader.publishCount + "/10";
				return table.GetChild (i).gameObject;
			}
		}
		return null;
	}

	private void Awake(){
		instance = this;
		if (PlayerPrefs.HasKey ("levelCount")) {
			levelCount = PlayerPrefs.GetInt ("levelCount");
		}

		Load ();
	}

	public void CancelSearch(){
		for (var i = 0; i < table.childCount; i++) {
			table.GetChild(i).gameObject.SetActive(true);
		}
	}

	public void Search(){
		if (searchName.text.Length == 0) {
			cancelSearch.SetActive (false);
			CancelSearch ();
			return;
		}

		cancelSearch.SetActive (true);
		for (var i = 0; i < table.childCount; i++) {
			// Appending + to the escaped text lets its last character repeat, so this is a
			// case-sensitive substring test: "ab" matches "xab" and "abb" but not "AB".
			if (!Regex.IsMatch (table.GetChild(i).Find("label").Find("Text").GetComponent<Text>().text, Regex.Escape (searchName.text) + "+")) {
				table.GetChild (i).gameObject.SetActive (false);
			}else {
				table.GetChild (i).gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Re-reads the stored count first, so the new id follows the saved value. Both branches do the
	/// same work, and the empty-name branch first writes "unnamed" into the input field.
	/// </summary>
	public void Check(){
		if (PlayerPrefs.HasKey ("levelCount")) {
			levelCount = PlayerPrefs.GetInt ("levelCount");
		}
		if (levelName.text.Length > 0) {
			GameObject l = Instantiate (level, table);
			table.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, table.GetComponent<RectTransform> ().sizeDelta.y + 120f);
			l.transform.Find ("label").Find ("Text").GetComponent<Text>().text = levelName.text;
			// The id is the count before the increment: with levelCount 3 this row gets id 3 and
			// the stored count becomes 4, while netid keeps the prefab's value.
			l.transform.Find ("id").GetComponent<Id> ().id = levelCount;
			l.transform.Find ("type").GetComponent<Id> ().id = levelType.value;
			levelCount = levelCount + 1;
			PlayerPrefs.SetInt ("levelCount", levelCount);
			SaveLevels ();
		}else {
			levelName.text = "unnamed";
			GameObject l = Instantiate(level, table);
			table.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, table.GetComponent<RectTransform> ().sizeDelta.y + 120f);
			l.transform.Find ("label").Find ("Text").GetComponent<Text>().text = levelName.text;
			l.transform.Find ("id").GetComponent<Id> ().id = levelCount;
			l.transform.Find ("type").GetComponent<Id> ().id = levelType.value;
			levelCount++;
			PlayerPrefs.SetInt ("levelCount", levelCount);
			SaveLevels ();
		}
	}

	public void Saver(){
		Invoke ("SaveLevels",0.2f);
	}

	/// <summary>
	/// Keys are indexed by the row's current position, not its id, so removing or reordering rows
	/// shifts them; keys at or past the current row count are left as they were.
	/// </summary>
	public void SaveLevels(){
		for (var i = 0; i < table.childCount; i++) {
			string levelload = table.GetChild(i).Find("label").Find("Text").GetComponent<Text>().text;
			int levelid = table.GetChild(i).Find("id").GetComponent<Id>().id;
			int levelnetid = table.GetChild(i).Find("netid").GetComponent<Id>().id;
			int leveltype = table.GetChild(i).Find("type").GetComponent<Id>().id;
			int published;
			if (table.GetChild(i).Find ("upok").gameObject.activeSelf) {
				published = 1;
			}else {
				published = 0;
			}
			PlayerPrefs.SetString ("levelload" + i, levelload);
			PlayerPrefs.SetInt ("levelid" + i, levelid);
			PlayerPrefs.SetInt ("levelnetid" + i, levelnetid);
			PlayerPrefs.SetInt ("leveltype" + i, leveltype);
			PlayerPrefs.SetInt ("published" + i, published);
		}
		print ("Saving:" + table.childCount);
	}

	private void Load(){
		if (levelCount == 0) {
			newLevelButton.GetComponent<Animator> ().enabled = true;
		}
		print ("Loading:" + levelCount);
		// Scans every index below the stored count and skips those with no saved name, because
		// SaveLevels writes one index per row, which can be fewer than levelCount.
		for (var i = 0; i < levelCount; i++) {
			if (PlayerPrefs.HasKey ("levelload" + i)) {
				string levelload = PlayerPrefs.GetString ("levelload" + i);
				int levelid = PlayerPrefs.GetInt ("levelid" + i);
				int levelnetid = PlayerPrefs.GetInt ("levelnetid" + i);
				int leveltype = PlayerPrefs.GetInt ("leveltype" + i);
				int published = PlayerPrefs.GetInt ("published" + i);
				GameObject l = Instantiate(level, table);
				table.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, table.GetComponent<RectTransform>().sizeDelta.y + 120f);
				l.transform.Find("label").Find("Text").GetComponent<Text>().text = levelload;
				l.transform.Find("id").GetComponent<Id>().id = levelid;
				l.transform.Find("netid").GetComponent<Id>().id = levelnetid;
				l.transform.Find("type").GetComponent<Id>().id = leveltype;
				if (published == 1) {
					l.transform.Find ("upok").gameObject.SetActive (true);
					l.transform.Find ("upload").gameObject.SetActive (false);
				}
			}
		}
	}
}
