/*
 * Instantiates the Audio prefab once per run, keeping it across scenes via the static flag.
 */
using UnityEngine;

public class musicManager : MonoBehaviour
{
    public static bool instance = false;
    public GameObject Audio;
    private void Start()
    {
        if (instance == false)
        {
            instance = true;
            DontDestroyOnLoad(Instantiate(Audio));
        }
    }
}
