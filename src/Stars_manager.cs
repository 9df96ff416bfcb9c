/*
 * Fills in a level's result panel each time it is enabled. After half a second it copies each
 * mission's text and icon into the panel and counts passed missions as stars. It stores that count
 * in Level_manager.levels under the scene name plus build index and saves only when the count is
 * new or higher than the stored one. It then reveals up to three star slots one second apart;
 * OnDisable hides them again, so the next enable replays the reveal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stars_manager : MonoBehaviour {
	public Transform missionsList;
	public GameObject[] stars;
	private int checkCount;
	public  Text[] stats;
	public Image[] image;
    public Level_manager level;
	void Awake()
	{
		level = GameObject.Find ("Level_manager").GetComponent<Level_manager> ();
	}

	void OnEnable()
	{
		checkCount = 0;
		Invoke("CheckStars", 0.5f);
	}

	void CheckStars () {
        for (int i = 0; i < missionsList.childCount; i++)
        {
            // stats and image must have at least missionsList.childCount entries.
            stats[i].text = missionsList.GetChild(i).Find("text").GetComponent<Text>().text;
            image[i].sprite = missionsList.GetChild(i).Find("Image").GetComponent<Image>().sprite;
        }
        for (int b=0; b < missionsList.childCount; b++)
		{
			// A child without a Mission component counts as a star.
			if (missionsList.GetChild(b).GetComponent<Mission>() == null)
			{
				checkCount++;
			} 
			else 
			{
				if (missionsList.GetChild (b).GetComponent<Mission> ().passed)
				{
					checkCount++;
				}
			}
		}
        // The key is the scene name followed by the build index; a scene "Level" at build index 3
        // gives "Level3".
        if (Level_manager.levels.ContainsKey(Application.loadedLevelName + SceneManager.GetActiveScene().buildIndex))
        {
            if (Level_manager.levels[Application.loadedLevelName + SceneManager.GetActiveScene().buildIndex] < checkCount)
            {
                Level_manager.levels[Application.loadedLevelName + SceneManager.GetActiveScene().buildIndex] = checkCount;
                level.Saving();
            }
        }
        else
        {
            Level_manager.levels.Add(Application.loadedLevelName + SceneManager.GetActiveScene().buildIndex, checkCount);
            level.Saving();
        }

        StartCoroutine (starsEnabled ());
	}

	IEnumerator starsEnabled()
	{
		// Exactly three slots are revealed; a count above 3 still lights only three stars.
		for(int i = 0; i < 3; i++)
		{
			stats[i].transform.parent.gameObject.SetActive(true);
			if (i < checkCount)
				{
					stars[i].SetActive(true);
				}
			yield return new WaitForSeconds (1);
		}
	}

	void OnDisable()
	{
		for(int i = 0; i < stars.Length; i++)
		{
            stars[i].SetActive(false);
			stats[i].transform.parent.gameObject.SetActive(false);
		}
	}

}
