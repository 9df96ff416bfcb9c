/*
 * Welds a flying part to "box" neighbours as the plain block probe does, but its probes start
 * 0.715 units out and per-side flags choose which sides may join. On start it also raises the
 * static soundPlay flags for its sound kinds. A propeller part is moved against a box on its left,
 * and its ConstantForce2D is turned off when the left probe finds no box.
 */
using UnityEngine;

public class ItemDetectionFly : MonoBehaviour
{
	public bool right, left, top, bottom, propeller, helicSound, hoverSound;
	int length = 1;
	public int breakForce = 10000;
	
	void Start()
	{
		if(helicSound)
		{
			soundPlay.playHelic = true;
		}
		if(hoverSound)
		{
			soundPlay.playHover = true;
		}

		RaycastHit2D topD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.715f), new Vector2(transform.position.x, transform.position.y + length));
		RaycastHit2D bottomD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.715f), new Vector2(transform.position.x, transform.position.y - length));
		RaycastHit2D rightD = Physics2D.Linecast(new Vector2(transform.position.x + 0.715f, transform.position.y), new Vector2(transform.position.x + length, transform.position.y));
		RaycastHit2D leftD = Physics2D.Linecast(new Vector2(transform.position.x - 0.715f, transform.position.y), new Vector2(transform.position.x - length, transform.position.y));

		if (topD.collider && top && topD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockTop = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockTop.enableCollision = true;
			lockBlockTop.breakForce = breakForce;
			lockBlockTop.connectedBody = topD.rigidbody;
		}

		if (bottomD.collider && bottom && bottomD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockBottom = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockBottom.enableCollision = true;
			lockBlockBottom.breakForce = breakForce;
			lockBlockBottom.connectedBody = bottomD.rigidbody;

		}
		
		if (rightD.collider && right && rightD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockRight = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockRight.enableCollision = true;
			lockBlockRight.breakForce = breakForce;
			lockBlockRight.connectedBody = rightD.rigidbody;
		}
		
		if (leftD.collider && left)
		{ 
			if(leftD.collider.tag == "box")
			{
				FixedJoint2D lockBlockLeft = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
				lockBlockLeft.enableCollision = true;
				lockBlockLeft.breakForce = breakForce;
				lockBlockLeft.connectedBody = leftD.rigidbody;

				if(propeller)
				{
					// Puts the propeller's x 0.3 to the right of the point where the left probe
					// hit.
					transform.position = new Vector2 (leftD.point.x + 0.3f, transform.position.y);
				}
			}
			else if(propeller)
			{
				if (GetComponent<ConstantForce2D>() != null)
				{
					GetComponent<ConstantForce2D>().enabled = false;
				}
			}
		}
		else if(propeller)
		{
			if (GetComponent<ConstantForce2D>() != null)
			{
				GetComponent<ConstantForce2D>().enabled = false;
			}
		}

		// A part that still has a ConstantForce2D but no FixedJoint2D after the probes has its
		// force turned off, so only a welded part keeps pushing. AddComponent takes effect at
		// once, so joints added just above are counted.
		if (GetComponent<ConstantForce2D>() != null && GetComponent<FixedJoint2D>() == null)
		{
			GetComponent<ConstantForce2D>().enabled = false;
		}
			
	}	
}
