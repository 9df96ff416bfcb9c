/*
 * Shows one notification panel in either complete or fail form with the given text, and hides it
 * timeNot seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifications : MonoBehaviour
{
    /// <summary>
    /// Holds the last instance whose Awake ran.
    /// </summary>
    public static Notifications instance;
    public Transform notification;

    public float timeNot;

    void Awake()
    {
        instance = this;
    }
    public void ShowNotification(string text)
    {
        notification.Find("Complete").gameObject.SetActive(true);
        notification.Find("Fail").gameObject.SetActive(false);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);

        // Cancelling first restarts the timer, so a new message gets the full timeNot seconds
        // instead of being hidden by an earlier pending Disable.
        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }
    public void ShowNotification(string text, string header)
    {
        notification.Find("Complete").gameObject.SetActive(true);
        // This overload also writes a header into the Complete child's Text.
        notification.Find("Complete").gameObject.GetComponent<Text>().text = header;
        notification.Find("Fail").gameObject.SetActive(false);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);

        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }
    public void ShowFailNotification(string text)
    {
        notification.Find("Complete").gameObject.SetActive(false);
        notification.Find("Fail").gameObject.SetActive(true);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);

        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }
    public void Disable()
    {
        notification.gameObject.SetActive(false);
    }
}
