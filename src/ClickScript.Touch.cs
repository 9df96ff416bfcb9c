/*
 * Turns multi-touch on, and on the object named Gas sets the static playHelic flag, which
 * soundPlay reads, while screen touch 0 is held: true when that touch begins, false when it
 * ends or no touch remains. clickedIs is left to Down and Up.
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
                    break;
                case TouchPhase.Ended:
                    if(gameObject.name == "Gas"){
                        soundPlay.playHelic = false;
                    }
                    break;
            }
        } else {
            soundPlay.playHelic = false;
        }
    }
}
