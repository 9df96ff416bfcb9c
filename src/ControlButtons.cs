/*
 * Toggles the motors of every WheelJoint2D on objects tagged vehicle, and tints the button white
 * while driving and gray while stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlButtons : MonoBehaviour {
	/// <summary>
	/// Static toggle state. Starting from 1, the Engine call in Start stops the wheels and sets it
	/// to 0, and each later call flips it.
	/// </summary>
	public static int engineState = 1;
	GameObject[] vehicles;
    JointMotor2D motor;
	
	void Start () {
		Engine();
	}
	
	public void Engine () {
		if(engineState == 0) {
			EnableWheel();
			engineState = 1;		
		} else {

			DisableWheel();
			engineState = 0;
		}
		
	}
	
	void EnableWheel() {
		GetComponent<Image>().color = Color.white;
		vehicles = GameObject.FindGameObjectsWithTag("vehicle");
		foreach (GameObject vehicleWithWheels in vehicles) {

			// motor is a struct, so the values set here are copied into each joint when it is
			// assigned.
			motor.motorSpeed = 300.0f;
			motor.maxMotorTorque = 10000f;
			vehicleWithWheels.GetComponent<WheelJoint2D>().useMotor = true;
			vehicleWithWheels.GetComponent<WheelJoint2D>().motor = motor;
		}
	}
	void DisableWheel() {
		GetComponent<Image>().color = Color.gray;
		vehicles = GameObject.FindGameObjectsWithTag("vehicle");
		foreach (GameObject vehicleWithWheels in vehicles) {
			vehicleWithWheels.GetComponent<WheelJoint2D>().useMotor = false;
		}
	}
}
