/*
 * Turns the body joined through this object's FixedJoint2D while the Gas or Drag button is held.
 * Gas adds rotateForce degrees per second and Drag subtracts it, so with -10 one second of Gas
 * turns the body 10 degrees clockwise.
 */
using UnityEngine;

public class RocketRotate : MonoBehaviour
{
    /// <summary>
    /// Static switch; while it is false, held buttons turn nothing.
    /// </summary>
    public static bool rotate = true;
	public ClickScript[] ControlCar;
	private FixedJoint2D joint;
    public float rotateForce = -10;
	
	// Start is called before the first frame update
	private void Start () {
		joint = GetComponent<FixedJoint2D>();
        // ControlCar must already hold at least two entries; both are replaced by the buttons
        // found under Canvas/PlayButtons.
        ControlCar[0] = GameObject.Find("Canvas").transform.Find("PlayButtons").Find("Gas").GetComponent<ClickScript>();
        ControlCar[1] = GameObject.Find("Canvas").transform.Find("PlayButtons").Find("Drag").GetComponent<ClickScript>();

		// Without a joint the component removes itself, and any exception thrown while rotating
		// does the same.
		if (joint == null) {
			Destroy(this);
		}
	}
	
	private void FixedUpdate () {
        if(ControlCar[0].clickedIs || ControlCar[1].clickedIs){
            if (rotate)
		    {
			    try{
                    if(ControlCar[0].clickedIs){
                        if(joint.connectedBody != null)
                        joint.connectedBody.MoveRotation(joint.connectedBody.rotation + rotateForce * Time.fixedDeltaTime);
                    }
                    if(ControlCar[1].clickedIs) { 
                        if(joint.connectedBody != null) joint.connectedBody.MoveRotation(joint.connectedBody.rotation - rotateForce * Time.fixedDeltaTime);
                    }
			    } catch {
                    Destroy(this);
			    }
		    }
        }
	}
}
