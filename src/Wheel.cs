/*
 * Marks a wheel as grounded while it touches another collider. The static rotate switch is set
 * back on when a level restarts.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public static bool rotate = true;
    public bool grounded;

    void OnCollisionEnter2D(Collision2D collision)
    {
        grounded = true;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        grounded = false;
    }
}
