/*
 * Adds one to the static Massive.springCount each time an instance awakens.
 */
using UnityEngine;

public class isSpring : MonoBehaviour {

	void Awake () 
	{
		Massive.springCount ++;
	}

	void Update () {
	
	}
}
