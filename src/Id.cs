/*
 * Holds the integer id that slots compare to decide which pieces they accept.
 */
using UnityEngine;

public class Id : MonoBehaviour {
	public int id;
}
