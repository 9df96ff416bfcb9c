/*
 * A rate-the-game panel: a star press fills that many stars, and five also opens the store page.
 * After 1.5 s a thank-you shows, the choice is remembered and the panel exits.
 */
using UnityEngine;

public class RateGame : MonoBehaviour
{
    public GameObject[] stars;
    public GameObject thank;

    void Start()
    {
		// The panel is removed when offline or once the rgame key marks it as answered.
		if(!tryConnection.isInternet() || PlayerPrefs.HasKey("rgame")){
            Destroy(gameObject);
		}
    }

    private void OnEnable()
    {
        GetComponent<enablingSizeAnim>().Enable();
    }

    public void Rate(int rating)
    {
        if (rating == 5)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.BririTor.Clunker");
        }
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
        Invoke("OnThank", 1.5f);
    }

    void OnThank()
    {
        thank.SetActive(true);
        PlayerPrefs.SetString("rgame", "t");
        GetComponent<enablingSizeAnim>().Exit();
        Destroy(gameObject, 1.5f);
    }
}
