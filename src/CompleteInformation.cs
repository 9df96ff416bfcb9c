/*
 * Fills this object's Text with one statistic, 0.1 seconds after enabling through Invoke. The
 * statistic is the number of missionsList children that have no Mission or a passed one, the
 * Timer's current text, or Array.checkBonuses. When several flags are set, the later ones
 * overwrite the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteInformation : MonoBehaviour {
	public bool missionComplete;
	public bool gamingTime;
	public bool collectBonuses;
	public Transform missionsList;
	private void OnEnable() {
		Invoke("CheckInfo", 0.1f);
	}
	
	private void CheckInfo() {
		if(missionComplete) {
			float countPassed = 0;
			for(int i = 0; i < missionsList.childCount; i++) {
				if(missionsList.GetChild(i).GetComponent<Mission>() == null || missionsList.GetChild(i).GetComponent<Mission>().passed) {
					countPassed ++;
				}
			}
			gameObject.GetComponent<Text>().text = countPassed.ToString();
		}
		
		if(gamingTime) {
			gameObject.GetComponent<Text>().text = Timer.countText.text;
		}
		
		if(collectBonuses) {
			gameObject.GetComponent<Text>().text = Array.checkBonuses.ToString();
		}
	}
}
