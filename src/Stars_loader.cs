/*
 * Builds the level-select screen from Level_manager's saved results. Each entry in
 * Level_manager.levels whose key matches a button name unlocks that button and the next one, and
 * its value picks a 0–3 star sprite. The first 15 buttons count as sun levels and the rest as moon
 * levels, and their completions and stars are summed into the statics that LoadPercents reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Stars_loader : MonoBehaviour {

	public Sprite active;
	public Sprite zero;
	public Sprite one;
	public Sprite two;
	public Sprite three;
	public Level_manager stars;
	public GameObject[] levels;
	public GameObject loading;

    public static int sunPercents;
	public static int moonPercents;
	public static int sunStarsCount;
	public static int moonStarsCount;

	private int completesSun;
	private int completesMoon;

	void Start () {
		sunPercents = 0;
		moonPercents = 0;
		sunStarsCount = 0;
		moonStarsCount = 0;
		Load ();
	}

	public void LoadLevel(int n) {
		loading.SetActive (true);
		SceneManager.LoadScene (n);
	}

	private void Load(){
		stars.Load();
		foreach (KeyValuePair<string, int> pair in Level_manager.levels) {
			for (int i = 0; i < levels.Length; i++) {
				if (levels[i].name == pair.Key) {
					if (i < 15) {
						completesSun ++;
						sunStarsCount += pair.Value;
					}else {
						completesMoon ++;
						moonStarsCount += pair.Value;
					}
					levels[i].GetComponent<Image>().sprite = active;
					levels[i].GetComponent<Button>().enabled = true;
					levels[i].GetComponent<ButtonAnimationController>().enabled = true;
					// For the last button, i+1 is past the array, so the access throws and the
					// catch absorbs it.
					try{
						levels[i+1].GetComponent<Image>().sprite = active;
						levels[i+1].GetComponent<Button>().enabled = true;
						levels[i+1].GetComponent<ButtonAnimationController>().enabled = true;
					}catch{
						print("All levels has been opened");
					}
					Image star = levels[i].transform.Find("Image").GetComponent<Image>();
					switch(pair.Value){

					case 0:
						star.enabled = true;
						star.sprite = zero;
						break;
					case 1:
						star.enabled = true;
						star.sprite = one; 
						break;
					case 2:
						star.enabled = true;
						star.sprite = two;
						break;
					case 3:
						star.enabled = true;
						star.sprite = three;
						break;
					}
				}
			}
		}
		// Percent of 15, rounded: 7 completions give 700/15 = 46.67, which becomes 47.
		sunPercents = Mathf.RoundToInt (completesSun * 100 / 15f);
		moonPercents = Mathf.RoundToInt (completesMoon * 100 / 15f);
	}

	void Update () {
		// Holding F7 clears every PlayerPrefs key on each frame it is down.
		if (Input.GetKey (KeyCode.F7)) {	
			print ("Deleting all..");
			PlayerPrefs.DeleteAll ();
		}
	}
}
