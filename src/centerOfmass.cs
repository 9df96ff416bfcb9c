/*
 * Sets the body's local centre of mass center units straight below its origin, once at start.
 */
using UnityEngine;

public class centerOfmass : MonoBehaviour {
    public float center = 1.0f;
	
	private void Start () {
		Rigidbody2D rg = GetComponent<Rigidbody2D>();
        rg.centerOfMass = new Vector2(0.0f, 0.0f - center);
	}
}
