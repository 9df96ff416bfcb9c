/*
 * Starts a finish countdown when a vehicle or box stays in this trigger during play, and cancels
 * it when any collider leaves. The countdown shows 3, 2 and 1 one second apart. The fourth pass
 * sets 0 and at once ends play, pauses, and shows the shadow and the clear-level panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Finish : MonoBehaviour {
	int countTime = 3;
	public Text count;
	public static bool isRun;
	public GameObject clearLevel;
	public GameObject shadow;
	private IEnumerator coroutine;
	
	public static bool finished; 
	
	void OnTriggerStay2D (Collider2D other)
	{
		if(other.tag == "vehicle" || other.tag == "box") {
			if(!isRun && Massive.isPlaying) {		
				// Only the collider that started the countdown gets the heavier gravity.
				other.GetComponent<Rigidbody2D>().gravityScale = 20f;
				count.gameObject.SetActive(true);	
				coroutine = Countdown(1.0f);
				StartCoroutine(coroutine);
				isRun = true;
			}	
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		// Any leaving collider resets the countdown, even while another body is still inside.
		count.gameObject.SetActive(false);
		countTime = 3;
		isRun = false;
		StopAllCoroutines();
	}
	
	IEnumerator Countdown(float time)
     {		
		 countTime = 3;
		
		 while(countTime != -5) {
			count.text = countTime.ToString();
			count.GetComponent<Animation>().Play("countdown");
			countTime--;
			if(countTime < 0) {
				isRun = false;
				finished = true;
				Massive.isPlaying = false;
				Massive.isPause = true;
				shadow.SetActive(true);
				shadow.GetComponent<Animation>().Play("shadowOn");
				count.gameObject.SetActive(false);
				clearLevel.SetActive(true);
				clearLevel.GetComponent<enablingSizeAnim>().Enable();
				yield break;
			}
			yield return new WaitForSeconds(time);
		 }
    }
}
