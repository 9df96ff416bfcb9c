/*
 * Shows "Level " followed by the loaded scene's name in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelLabel : MonoBehaviour
{
	void Start () {
		GetComponent<Text>().text = "Level " + Application.loadedLevelName;
	}
}
