/*
 * Shows the error panel and writes the given message into its errortext child.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorCatcher : MonoBehaviour {

    public GameObject error;

    public void Error(string text)
    {
        error.SetActive(true);
        error.transform.Find("errortext").GetComponent<Text>().text = text;
    }
}
