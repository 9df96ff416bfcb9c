/*
 * When enabled, plays the first listed clip, either at once or after delayTime; Disable plays the
 * second.
 */
using UnityEngine;

public class enableAnim : MonoBehaviour
{
	public string[] anim;
	public bool delay;
	public float delayTime;

	void OnEnable ()
	{
		if (delay) {
			// Invoke calls the Animation method by name after delayTime seconds.
			Invoke ("Animation", delayTime);
		} else {

			if (GetComponent<Animation> ().GetClip (anim [0]) != null) {
				GetComponent<Animation> ().Play (anim [0]);
			}
			return;
		}

	}

	void Animation ()
	{
		GetComponent<Animation> ().Play (anim [0]);
	}

	public void Disable ()
	{
		GetComponent<Animation> ().Play (anim [1]);

	}

}
