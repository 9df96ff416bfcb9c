/*
 * Exposes its AudioSource through a static instance so other scripts can play it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class effectPlay : MonoBehaviour {

	public static effectPlay instance;

	private void Awake(){
		instance = this;
	}

	public void Play(){
		GetComponent<AudioSource> ().Play ();
	}
}
