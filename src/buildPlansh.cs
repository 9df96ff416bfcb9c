/*
 * Halves this element's anchored y position at start when ChangeBackground.ratio is below 1.66,
 * keeping x.
 */
using UnityEngine;
using UnityEngine.UI;

public class buildPlansh : MonoBehaviour
{
	void Start(){
        if(ChangeBackground.ratio < 1.66f)
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y/2);
	}
}
