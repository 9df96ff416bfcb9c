/*
 * Tracks whether the pointer is down: Down sets clickedIs and Up clears it.
 */
using UnityEngine;

public partial class ClickScript : MonoBehaviour {
	public bool clickedIs;
	
	public void Down() {
		clickedIs = true;
	}
    public void Up() {
		clickedIs = false;
	}
}
