/*
 * Shows the rounded straight-line distance from the main camera to the finish. For example,
 * offsets of 3 and 4 give "5 m".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    Transform car;
    Text fill;
    public Transform finish;
    RectTransform ths;

    void Start()
    {
        try
        {
            // If there is no object named "finish", Find returns null, .transform throws, and the
            // Finish tag is used instead.
            finish = GameObject.Find("finish").transform;
        }
        catch
        {
            finish = GameObject.FindGameObjectWithTag("Finish").transform;
        }
    }
    void OnEnable()
    {
        ths = GetComponent<RectTransform>();
        car = Camera.main.transform;
        fill = GetComponent<Text>();
    }
    void Update()
    {
        fill.text = Mathf.RoundToInt(Mathf.Sqrt(
            Mathf.Pow(Mathf.Abs(car.position.x - finish.position.x), 2) +
            Mathf.Pow(Mathf.Abs(car.position.y - finish.position.y), 2)))
            + " m";
    }
}
