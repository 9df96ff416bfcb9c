/*
 * Runs the level-select menu. Play hides the main menu; from then on, each frame, Update reads
 * the scene's IndependenceScrolling.selectedPanID, fades the shared background material to that
 * pan's texture and slides the matching CloudAnimation groups in while sliding the others out. A
 * fade is two chained coroutines that share the alpha field: ChangeBackground lowers it below
 * zero, then VisibleBackground swaps the texture and raises it again. An alpha of exactly 1 on the
 * material means no fade is running. The menu also toggles the settings buttons and the global
 * audio volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{

    public GameObject planetsList;
    public Material material;

    [Header("Backgrounds")]
    public Texture2D defaultMenu;
    public Texture2D sunSide;
    public Texture2D moonSide;
    public Texture2D sandboxSide;


    [Header("Backgrounds Items")]
    public GameObject sunClouds;
    public GameObject moonClouds;
    public GameObject earthItems;
    public GameObject sandboxItems;
    public GameObject orbits;
    /// <summary>
    /// True once the orbits "show" animation has played, so the "close" animation plays only once
    /// when the player leaves pan 2.
    /// </summary>
    bool orbitsShown;
    [Header("Other")]
    public GameObject mainMenu;
    public GameObject sunList;
    public GameObject moonList;
    public GameObject sandboxList;
    public GameObject earthList;
    public GameObject settingButtons;
    public GameObject playSound;
    public GameObject disSound;
    /// <summary>
    /// Static, so the choice outlives scene reloads and Start can show the matching sound button.
    /// </summary>
    public static bool soundPlaying = true;
    /// <summary>
    /// 0 means the settings buttons are hidden; any other value means they are shown.
    /// </summary>
    int sett = 0;
    #region Speed animation
    [Header("SpeedAnimation")]
    public float delta = 0.01f;
    public float speed = 1f;
    #endregion

    #region Private varriables
    /// <summary>
    /// This is not reset between fades, so each fade carries on from the value the previous one
    /// left: just below 0, or exactly 1 once a fade-in ends.
    /// </summary>
    private float alpha = 1f;
    /// <summary>
    /// Update tracks the pans only while this is true. Play sets it and MainMenu clears it.
    /// </summary>
    public bool choose = false;
    #endregion



    void Start()
    {
        if (!soundPlaying)
        {
            playSound.SetActive(false);
            disSound.SetActive(true);
        }
        else
        {
            disSound.SetActive(false);
            playSound.SetActive(true);
        }
        choose = false;
        // The material is shared, so its color and texture are put back to the default look
        // whenever the menu starts.
        material.color = new Color(1f, 1f, 1f, 1f);
        material.mainTexture = defaultMenu;
    }

    void Check()
    {
      // Replaces the Inspector reference with the object tagged "orbit". If none exists, orbits
      // becomes null and the try/catch in case 2 of Update absorbs the failure.
      orbits=GameObject.FindGameObjectWithTag("orbit");
    }

    void OnApplicationQuit()
    {
        material.color = new Color(1f, 1f, 1f, 1f);
        material.mainTexture = defaultMenu;
    }

    #region Functions

    public void Play()
    {
        mainMenu.GetComponent<Animation>().Play("closeMenu");
        choose = true;
        // Check runs 0.1 s after the close animation starts.
        Invoke("Check", 0.1f);
    }
    /// <summary>
    /// Each known name deactivates planetsList and some of the other lists, then activates and
    /// animates its own list. Any other name changes nothing.
    /// </summary>
    public void ShowList(string name)
    {
        if (name == "sun")
        {
            sandboxList.SetActive(false);
            planetsList.SetActive(false);
            earthList.SetActive(false);
            sunList.SetActive(true);
            sunList.GetComponent<Animation>().Play("show");

        }
        else if (name == "moon")
        {
            planetsList.SetActive(false);
            sandboxList.SetActive(false);
            earthList.SetActive(false);
            moonList.SetActive(true);
            moonList.GetComponent<Animation>().Play("showmoon");
        }
        else if (name == "sandbox")
        {
            planetsList.SetActive(false);
            moonList.SetActive(false);
            earthList.SetActive(false);
            sandboxList.SetActive(true);
            sandboxList.GetComponent<Animation>().Play("showmoon");
        }
        else if (name == "earth")
        {
            planetsList.SetActive(false);
            moonList.SetActive(false);
            sandboxList.SetActive(false);
            earthList.SetActive(true);
            earthList.GetComponent<Animation>().Play("showmoon");
        }
    }

    /// <summary>
    /// Stops pan tracking, fades back to the default texture and retracts all four background
    /// groups.
    /// </summary>
    public void MainMenu()
    {
        choose = false;
        Background(defaultMenu);
        moonClouds.GetComponent<CloudAnimation>().CloseBackground();
        sunClouds.GetComponent<CloudAnimation>().CloseBackground();
        earthItems.GetComponent<CloudAnimation>().CloseBackground();
        sandboxItems.GetComponent<CloudAnimation>().CloseBackground();
    }

    void Update()
    {
        // EnableItems runs every frame a pan is selected. Each call restarts the CloudAnimation
        // coroutines, and each restarted coroutine still moves one easing step.
        if (choose)
        {
            switch (FindObjectOfType<IndependenceScrolling>().selectedPanID)
            {
                case 0:
                    {
                        // A fade starts only when the texture differs and the alpha is exactly 1,
                        // which means no other fade is running.
                        if (material.mainTexture != sunSide)
                        {
                            if (material.color.a == 1f)
                            {
                                // Dropping the alpha to 0.99 right away stops the next frame from
                                // starting a second fade before the coroutine has begun.
                                material.color = new Color(1f, 1f, 1f, 0.99f);
                                StartCoroutine(ChangeBackground(sunSide));
                            }
                        }
                        EnableItems("sun");
                        break;
                    }
                case 1:
                    {
                        if (material.mainTexture != moonSide)
                        {
                            if (material.color.a == 1f)
                            {
                                // Coming to pan 1 from pan 2 retracts the orbits before the moon
                                // fade starts.
                                if (orbitsShown)
                                {

                                    orbits.GetComponent<Animation>().Play("close");
                                    orbitsShown = false;
                                  
                                }
                                material.color = new Color(1f, 1f, 1f, 0.99f);
                                StartCoroutine(ChangeBackground(moonSide));
                            }
                        }
                        EnableItems("moon");
                        break;
                    }
                case 2:
                    {
                        // If orbits is missing, the exception is caught and the switch is left at
                        // once, so this frame neither fades the background nor changes the items.
                        if (!orbitsShown)
                        {
                            try
                            {
                                orbits.GetComponent<Animation>().Play("show");
                                orbitsShown = true;
                            }
                            catch
                            {
                                break;
                            }
                            
                        }
                            if (material.mainTexture != sandboxSide)
                        {

                            if (material.color.a == 1f)
                            {
                                material.color = new Color(1f, 1f, 1f, 0.99f);
                                StartCoroutine(ChangeBackground(sandboxSide));
                            }
                        }
                        // Pan 2 shows the sandboxSide texture together with the "earth" item
                        // group.
                        EnableItems("earth");
                        break;
                    }
                case 3:
                    {
                        if (orbitsShown)
                        {
                            orbits.GetComponent<Animation>().Play("close");
                            orbitsShown = false;
                        }
                        if (material.mainTexture != sandboxSide)
                        {
                            if (material.color.a == 1f)
                            {
                                material.color = new Color(1f, 1f, 1f, 0.99f);
                                StartCoroutine(ChangeBackground(sandboxSide));
                            }
                        }
                        EnableItems("sandbox");
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Each theme slides its own group in and retracts its neighbours in the pan order. An unknown
    /// name does nothing.
    /// </summary>
    void EnableItems(string item)
    {
        switch (item)
        {
            case "sun":
                moonClouds.GetComponent<CloudAnimation>().CloseBackground();
                sunClouds.GetComponent<CloudAnimation>().ShowBackground();
                break;
            case "moon":
                sunClouds.GetComponent<CloudAnimation>().CloseBackground();
                earthItems.GetComponent<CloudAnimation>().CloseBackground();
                moonClouds.GetComponent<CloudAnimation>().ShowBackground();
                break;
            case "earth":
                moonClouds.GetComponent<CloudAnimation>().CloseBackground();
                sandboxItems.GetComponent<CloudAnimation>().CloseBackground();
                earthItems.GetComponent<CloudAnimation>().ShowBackground();
                break;
            case "sandbox":
                earthItems.GetComponent<CloudAnimation>().CloseBackground();
                sandboxItems.GetComponent<CloudAnimation>().ShowBackground();
                break;
            default: break;
        }
    }
    /// <summary>
    /// This function changes the background texture
    /// </summary>
    public void Background(Texture2D texture)
    {
        // A fade still running is dropped, so only one coroutine moves the alpha.
        StopAllCoroutines();
        StartCoroutine(ChangeBackground(texture));
    }

    /// <summary>
    /// Changing the background with animation
    /// </summary>
    IEnumerator ChangeBackground(Texture2D texture)
    {
        // With delta 0.01 and alpha starting at 1, the loop writes 0.99, 0.98, and so on down to
        // about 0, then one negative value, after which the check fails. Each step waits 1/speed
        // seconds.
        while (material.color.a >= 0)
        {
            alpha -= delta;
            material.color = new Color(1, 1, 1, alpha);
            yield return new WaitForSeconds(1 / speed);
        }
        // The fade-in starts only once alpha has gone below zero, so the texture is swapped while
        // the image is invisible.
        if (alpha < 0f)
            StartCoroutine(VisibleBackground(texture));
    }

    /// <summary>
    /// This function makes an alpha animation 
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator VisibleBackground(Texture2D texture)
    {
        // The texture is swapped before the loop, so the new image fades in. The loop stops once
        // alpha reaches 1 or slightly more, and the alpha is then set to exactly 1.
        material.mainTexture = texture;
        while (material.color.a < 1f)
        {
            material.color = new Color(1, 1, 1, alpha);
            alpha += delta;
            yield return new WaitForSeconds(1 / speed);

        }
        alpha = 1f;
        material.color = new Color(1, 1, 1, alpha);

    }

    /// <summary>
    /// This function enables setting buttons
    /// </summary>
    public void Setting()
    {
        // Each call plays the other animation, so the settings buttons alternate between shown and
        // hidden.
        if (sett == 0)
        {
            settingButtons.GetComponent<Animation>().Play("setshow");
            sett++;
        }
        else
        {
            settingButtons.GetComponent<Animation>().Play("settings");
            sett = 0;
        }
    }

    public void noSound()
    {
        // AudioListener.volume is global, so this mutes every sound in the game, not just the
        // menu.
        soundPlaying = false;
        AudioListener.volume = 0;
    }
    public void enableSound()
    {
        soundPlaying = true;
        AudioListener.volume = 1;
    }

    #endregion



}
