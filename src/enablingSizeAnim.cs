/*
 * Grows or shrinks this object's uniform scale by 0.04 per physics step. With pause set, time is
 * nearly stopped only after growing finishes and is restored before shrinking starts, because the
 * WaitForFixedUpdate steps would barely advance otherwise. Shrinking ends by deactivating the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enablingSizeAnim : MonoBehaviour {
	private float speedVector = 0.04f;
	public Vector2 defaultScale;
	public Vector2 toScale;
	public bool pause;
	private IEnumerator Scale() {
		while(transform.localScale.x < toScale.x) {
			transform.localScale = new Vector2(transform.localScale.x + speedVector, transform.localScale.y + speedVector);
			yield return new WaitForFixedUpdate();
		}	
		
		if(pause) {
			Massive.isPause = true;
			Time.timeScale = 0.00001f;
		}
	}
	
	private IEnumerator DeScale() {
		if(pause) {
			Massive.isPause = false;
			Time.timeScale = 1;
		}

		while(transform.localScale.x > defaultScale.x) {
			transform.localScale = new Vector2(transform.localScale.x - speedVector, transform.localScale.y - speedVector);
			yield return new WaitForFixedUpdate();
		}
		gameObject.SetActive(false);
	}
	
	private void OnDisable() {
		// The coroutines are started by name so these string stops can reach them; the zero scale
		// makes the next Enable grow from nothing.
		StopCoroutine("Scale");
		StopCoroutine("DeScale");
		transform.localScale = Vector2.zero;
	}
	
	public void Enable() {
		StopCoroutine("DeScale");
		StartCoroutine("Scale");
	}

	public void Exit() {
		StopCoroutine("Scale");
		StartCoroutine("DeScale");
    }
}
