/*
 * When a block starts, it probes a short line out from each of its four sides and welds itself to
 * any neighbour tagged "box" found there. Each probe runs from 0.8 to 1 unit off the centre. Each
 * hit adds its own FixedJoint2D with collision kept on and breakForce as the limit, so a block can
 * gain up to four joints.
 */
using UnityEngine;

public class ItemDetection : MonoBehaviour
{
	int length = 1;
	public int breakForce = 10000;

	void Start()
	{
		// The probes run only once, in Start, so a block placed later joins this one only if its
		// own probes reach it.
		RaycastHit2D topD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.8f), new Vector2(transform.position.x, transform.position.y + length));
		RaycastHit2D bottomD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.8f), new Vector2(transform.position.x, transform.position.y - length));
		RaycastHit2D rightD = Physics2D.Linecast(new Vector2(transform.position.x + 0.8f, transform.position.y), new Vector2(transform.position.x + length, transform.position.y));
		RaycastHit2D leftD = Physics2D.Linecast(new Vector2(transform.position.x - 0.8f, transform.position.y), new Vector2(transform.position.x - length, transform.position.y));
		
		if (topD.collider && topD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockTop = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockTop.enableCollision = true;
			lockBlockTop.breakForce = breakForce;
			lockBlockTop.connectedBody = topD.rigidbody;
		}
		
		if (bottomD.collider && bottomD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockBottom = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockBottom.enableCollision = true;
			lockBlockBottom.breakForce = breakForce;
			lockBlockBottom.connectedBody = bottomD.rigidbody;
		}
		
		if (rightD.collider && rightD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockRight = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockRight.enableCollision = true;
			lockBlockRight.breakForce = breakForce;
			lockBlockRight.connectedBody = rightD.rigidbody;
		}
		
		if (leftD.collider && leftD.collider.tag == "box")
		{ 
			FixedJoint2D lockBlockLeft = gameObject.AddComponent (typeof(FixedJoint2D)) as FixedJoint2D;
			lockBlockLeft.enableCollision = true;
			lockBlockLeft.breakForce = breakForce;
			lockBlockLeft.connectedBody = leftD.rigidbody;
		}
	}	
}
