/*
 * Writes a progress figure from the Stars_loader statics into this Text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadPercents : MonoBehaviour {

    public bool sunPercents;
	public bool mooonPercents;
	public bool sunCount;
	public bool mooonCount;

    // Use this for initialization
    void Start () {
        if (sunPercents) {
            GetComponent<Text>().text = Stars_loader.sunPercents + "%";
        }else if (mooonPercents) {
            GetComponent<Text>().text = Stars_loader.moonPercents + "%";
        }
		// Runs after the percent check, so a set count flag overwrites a percent; with no flag
		// set, the text stays as it was.
		if (sunCount) {
			GetComponent<Text>().text = Stars_loader.sunStarsCount + "/45";
		}else if (mooonCount) {
			GetComponent<Text>().text = Stars_loader.moonStarsCount + "/45";
		}
    }
	
}
