/*
 * Turns the object's 2D collider on while any camera renders it and off once none do.
 */
using UnityEngine;

public class Invisible : MonoBehaviour {

    private Collider2D collid;

    private void Start()
    {
        collid = GetComponent<Collider2D>();
    }

    private void OnBecameVisible()
    {
        collid.enabled = true;
    }

    private void OnBecameInvisible()
    {
        collid.enabled = false;
    }
}
