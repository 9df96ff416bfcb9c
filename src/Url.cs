/*
 * Opens the address stored in url when OpenUrl is called.
 */
using UnityEngine;

public class Url : MonoBehaviour
{
    public string url;

    public void OpenUrl()
    {      
        // Hands the string to the platform, which opens it in the default browser.
        Application.OpenURL(url);
    }
}
