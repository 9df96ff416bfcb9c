/*
 * Each Change call toggles the object's Id between idTo and idFrom, and the first call goes to
 * idTo. With flipX set, the x scale switches to -1 and back. With rotY set, the rotation switches
 * to rot and back to the angles captured in Start.
 */
using UnityEngine;

public class changeId : MonoBehaviour {
	public int idFrom;
	public int idTo;
	public bool flipX;
	public bool flipY;
	
	private bool change = false;
	
	public bool rotX;
	public bool rotY;
	public Vector3 defaultRot;
	public Vector3 rot;
	
	public void Start() {
		defaultRot = transform.eulerAngles;
	}
	
	public void Change() {
		if(!change) {
			GetComponent<Id>().id = idTo;
			if(flipX) {
				transform.localScale = new Vector3(-1, 1, 1);
			}
			if(rotY) {
				transform.eulerAngles = rot;
			}
			change = true;
		}
		else {
			GetComponent<Id>().id = idFrom;
			if(flipX) {
				transform.localScale = new Vector3(1, 1, 1);
			}
			if(rotY) {
				transform.eulerAngles = defaultRot;
			}
			change = false;
		}
	}
}
