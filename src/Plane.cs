/*
 * Steers a Rigidbody2D with the arrow keys. Up pushes along local right, Right and Left turn it,
 * and Left also pushes along local up, with every force scaled by Time.deltaTime.
 */
using UnityEngine;

public class Plane : MonoBehaviour
{
    public float soprotivlenie;

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            GetComponent<Rigidbody2D>().AddForce(transform.right * 500 * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            GetComponent<Rigidbody2D>().AddTorque(-100 * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            GetComponent<Rigidbody2D>().AddTorque(100 * Time.deltaTime);
            GetComponent<Rigidbody2D>().AddForce(transform.up * 10000 * Time.deltaTime);
        }
    }
}
