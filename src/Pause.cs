/*
 * Button handlers that reload the current scene or the Menu scene, first showing the Canvas's
 * Loading overlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause : MonoBehaviour {

	public void Restart(){
        // timeScale persists across scene loads, so it is reset first.
        Time.timeScale = 1;
		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void Menu(){
        Time.timeScale = 1;
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
        SceneManager.LoadScene("Menu");
	}
}
