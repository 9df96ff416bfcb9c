/*
 * A rating panel for the current sandbox level, shown only when isOnline is set and the level has
 * no stored rating. Rates fills the stars and then posts the level file name and rating as a form.
 * On success it thanks the player, stores the rating key and removes itself after about 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RateLevel : MonoBehaviour {

    public GameObject[] stars;
	public GameObject rateTable;
	public static bool isOnline;
	public GameObject loading;
	public GameObject thankYou;

    void Awake () {
		if (PlayerPrefs.HasKey (SavingSandboxLevel.levelName +"rating")) {
			Destroy (gameObject);
		}
		if (isOnline) {
			gameObject.SetActive (true);
		}else {
			gameObject.SetActive (false);
		}
	}

	private void OnEnable(){
		if (isOnline) {
			GetComponent<enablingSizeAnim> ().Enable ();
			GetComponent<Animation> ().Play ("rate");
		}
	}

    public void Rate(int rating)
    {
		StartCoroutine (Rates (rating));
    }
	public IEnumerator Rates(int rating){
		loading.SetActive (true);
		// Gives the loading overlay 0.2 s to appear before the post, which blocks until the server
		// answers.
		yield return new WaitForSeconds (0.2f);
		for (int i = 0; i < stars.Length; i++)
		{
			if (i < rating)
			{
				stars[i].SetActive(true);
			}else
			{
				stars[i].SetActive(false);
			}
		}
		var formValues = new System.Collections.Specialized.NameValueCollection();
		formValues.Add("name", SavingSandboxLevel.levelName + ".level");
		formValues.Add("value", rating.ToString ());

		using var Client = new System.Net.WebClient();
		try {
			Client.UploadValues("http://levels.example/rate.php", "POST", formValues);
		} catch {
			loading.SetActive (false);
			yield break;
		}
		loading.SetActive (false);
		thankYou.SetActive (true);
		PlayerPrefs.SetString(SavingSandboxLevel.levelName + "rating", "true");
		Invoke ("Delete", 2f);
	}

	void Delete(){
		GetComponent<enablingSizeAnim> ().Exit ();
		Destroy (gameObject, 1f);
	}
}
