/*
 * Publishes through a static flag whether every object tagged "vehicle" has a grounded Wheel, and
 * drives an AudioSource from static volume and pitch; Search must run before Update.
 */
using UnityEngine;

public class AllGrounded : MonoBehaviour
{
    private GameObject[] wheels;
    public static bool allGrounded;
    private AudioSource sound;
    public static float volume;
    public static float pitch;

    public void Search()
    {
        wheels = GameObject.FindGameObjectsWithTag("vehicle");
        sound = GetComponent<AudioSource>();
        sound.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        sound.volume = volume;
        sound.pitch = pitch;
        // The first tagged object without a grounded Wheel sets the flag false and returns; an
        // empty array leaves it unchanged.
        for (int i = 0; i < wheels.Length; i++)
        {
            if (wheels[i].GetComponent<Wheel>() != null)
            {
                if (wheels[i].GetComponent<Wheel>().grounded)
                {
                    allGrounded = true;
                    continue;
                }
            }
            allGrounded = false;
            return;
        }

    }
}
