/*
 * Records the object's Id as startId on Awake and turns rotation off unless that Id equals 5.
 */
using UnityEngine;

public class forRotationGrid : MonoBehaviour {
	public bool rotation;
	public Vector3 defaultRot;
	
	public Vector3 rotXright;
	public Vector3 rotXleft;
	public Vector3 rotYtop;
	public Vector3 rotYbottom;
	
	public int startId;
	public int To;
	
	public bool flipX;
	public bool flipY;
	  
	private void Awake() {
		startId = GetComponent<Id>().id;
		if(startId != 5) {
			rotation = false;
		}
	}
}
