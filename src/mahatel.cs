/*
 * While its assigned button is held, enables this object's ConstantForce2D and Animator on every
 * physics step, and disables them when the button is released.
 */
using UnityEngine;

public class mahatel : MonoBehaviour
{
    ConstantForce2D force;
    public bool left;
    Animator anim;
    public ClickScript[] ControlCar = new ClickScript[2];

    /// <summary>
    /// Start.
    /// </summary>
    void Start()
    {
        // Finds the Gas and Drag buttons by path under Canvas/PlayButtons. The component removes
        // itself if the object has no FixedJoint2D.
        force = GetComponent<ConstantForce2D>();
        anim = GetComponent<Animator>();
        ControlCar[0] = GameObject.Find("Canvas").transform.Find("PlayButtons").Find("Gas")
            .GetComponent<ClickScript>();
        ControlCar[1] = GameObject.Find("Canvas").transform.Find("PlayButtons").Find("Drag")
            .GetComponent<ClickScript>();
        if (GetComponent<FixedJoint2D>() == null)
        {
            Destroy(this);
        }
    }

    void FixedUpdate()
    {
        // left picks the Gas button; otherwise the Drag button is used.
        if (left)
        {
            if (ControlCar[0].clickedIs)
            {
                force.enabled = true;
                anim.enabled = true;
            }
            else
            {
                force.enabled = false;
                anim.enabled = false;
            }
        }
        else
        {
            if (ControlCar[1].clickedIs)
            {
                force.enabled = true;
                anim.enabled = true;
            }
            else
            {
                force.enabled = false;
                anim.enabled = false;
            }
        }
    }
}
