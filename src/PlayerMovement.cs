/*
 * Pushes the Rigidbody each frame along the joystick's input direction, scaled by speed and frame
 * time.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	public VirtualJoystick joystick;

	private Rigidbody rigid;
	public float speed = 150;

	void Start(){
		rigid = GetComponent<Rigidbody> ();
	}

	void Update(){
		rigid.AddForce (joystick.InputDirection * speed * Time.deltaTime);
	}
}
