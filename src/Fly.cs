/*
 * Pushes a jointed flying part every physics step with a force of speed squared plus tilt, clamped
 * between minForce and maxForce. A fall faster than 10 starts DecForce once, which redirects the
 * push and lowers maxForce. AllGrounded.allGrounded stops it and restores the direction and the
 * ceiling. CheckForce, run 0.5 s after Start, rescales the limits from Massive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fly : MonoBehaviour {
	
	[Header("Параметры силы:")]
	public float minForce = 100f;
	public float maxForce = 400f;
	private Rigidbody2D rg;
	
	private Vector2 forceVector;

	public float force;
	public float defaultMaxForce;
	private bool decreasing;
	
	void Start () {
		if(GetComponent<FixedJoint2D>() == null) {
			Destroy(this);
		}
		
		forceVector = Vector2.up;
		rg = GetComponent<Rigidbody2D>();
		Invoke("CheckForce", 0.5f);
	}
	
	void FixedUpdate() {
		
		float angle = transform.localEulerAngles.z;
		// Maps the angle into -180 to 180, e.g. 350 becomes -10, so a tilt one way lowers the
		// force.
		if(angle >= 180) {
			angle -= 360;
		}
		if(force < 0) {
			force = 0;
		}
		if(rg.velocity.y < -10 && !decreasing) {
			decreasing = true;
			StartCoroutine("DecForce");
		}
		if(AllGrounded.allGrounded) {
			StopCoroutine("DecForce");
			decreasing = false;
			forceVector = Vector2.up;
			maxForce = defaultMaxForce;
		}
		
		force = Mathf.Clamp(rg.velocity.sqrMagnitude + (angle), minForce, maxForce);
		rg.AddForce(forceVector * force);
	}
	
	IEnumerator DecForce() {
		
		if(maxForce > defaultMaxForce / 1.4f || maxForce <= minForce) {
			forceVector = new Vector2(0.5f, 1);
		} else if(maxForce < defaultMaxForce / 1.4f){
			// E.g. a maxForce of 200 gives a direction of (1, 1.5).
			forceVector = new Vector2(1 / (maxForce / 100) * 2, 1 / (maxForce / 100) * 3);
		}
		
		while(maxForce > minForce) {
			maxForce -= 2;			
			yield return new WaitForSeconds(0.4f);		
		}
	}
	
	private void CheckForce() {
		minForce = minForce / Massive.flyKol;
		// E.g. spawnKol 4 and flyKol 2 give 130.
		maxForce = (Massive.spawnKol * 65 / Massive.flyKol);
		defaultMaxForce = maxForce;
		
		if(!Massive.tail) {
			defaultMaxForce = minForce;
			maxForce = minForce;
		}
	}
}
