/*
 * Counts elapsed seconds in the static time field and shows them as mm:ss in this object's Text,
 * ticking once a second starting one second after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
    public static int time;
    public static Text countText;
    public static bool cancel;
    
    // Use this for initialization
    void Start () {
        countText = GetComponent<Text>();
        cancel = false;
        InvokeRepeating("RunTimer", 1.0f, 1.0f);
    }
 
    // The function for the timer
    void RunTimer() {
        // Setting cancel stops further ticks, but the tick that sees it still adds a second and
        // updates the text.
        if (cancel){
            CancelInvoke("RunTimer");
        }
    	time++;
        // For 125 seconds, min is 2 and sec is 5, shown as 02:05; 100 minutes or more show three
        // digits.
        int min = time/ 60; 
        int sec = time%60;
        if(sec < 10){
            if(min < 10){
                countText.text = "0" + min + ":0" + sec;
            } else {
                countText.text = min + ":0" + sec;
            }
        }else if(min < 10){
            countText.text = "0" + min + ":" + sec;
        } else {
            countText.text = min + ":" + sec;
        }
    }
    /* -------------- end timer ---------------- */
}
