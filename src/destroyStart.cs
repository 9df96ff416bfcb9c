/*
 * Destroys its own object time seconds after it starts.
 */
using UnityEngine;

public class destroyStart : MonoBehaviour {
	public float time;

	void Start () {
		Destroy (gameObject, time);
	}
}
