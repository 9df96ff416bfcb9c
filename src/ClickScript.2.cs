/*
 * Tracks whether screen touch 0 is held, wherever it lands: clickedIs turns true when that touch
 * begins and false when it ends or no touch remains. On the object named Gas it also sets the
 * static playHelic flag, which soundPlay reads.
 */
using UnityEngine;

public partial class ClickScript : MonoBehaviour
{
    void Start()
    {
        Input.multiTouchEnabled = true;
        clickedIs = false;
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.touchCount > 0){
            Touch fingerTouch = Input.GetTouch(0);
            switch(fingerTouch.phase){
                case TouchPhase.Began:
                    if(gameObject.name == "Gas"){
                        soundPlay.playHelic = true;
                    }
                    clickedIs = true;
                    break;
                case TouchPhase.Ended:
                    if(gameObject.name == "Gas"){
                        soundPlay.playHelic = false;
                    }
                    clickedIs = false;
                    break;
            }
        } else {
            clickedIs = false;
            soundPlay.playHelic = false;
        }
    }
}
