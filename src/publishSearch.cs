/*
 * Filters the published-levels table by the typed name, hiding rows whose name child text lacks
 * it; an empty search shows every row and hides the cancel button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class publishSearch : MonoBehaviour {

    public Transform table;
	public InputField searchName;
	public GameObject cancelSearch;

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
			// The escaped text plus + makes a case-sensitive substring match.
			if (!Regex.IsMatch (table.GetChild(i).Find("name").GetComponent<Text>().text, Regex.Escape (searchName.text) + "+")) {
				table.GetChild (i).gameObject.SetActive (false);
			}else {
				table.GetChild (i).gameObject.SetActive (true);
			}
		}
	}
}
