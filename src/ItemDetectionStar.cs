/*
 * Welds a block to "box" neighbours as the plain block probe does, but each probe's start and end
 * are shifted by their own tunable offsets. This lets the four probes be moved off the centre
 * lines independently, while each hit still gets its own FixedJoint2D.
 */
using UnityEngine;

public class ItemDetectionStar : MonoBehaviour
{
	public int size = 2;
	public int length = 1;
	int breakForce = 10000;
	public float offset_x = 0.8f, offset_x1 = 0.8f, offset_y = 0.8f, offset_y1 = 0.8f, offset_x11 = 0.8f, offset_x22 = 0.8f, offset_y11 = 0.8f, offset_y22 = 0.8f,
	offset_x33 = 0.8f, offset_x44 = 0.8f, offset_y33 = 0.8f, offset_y44 = 0.8f, offset_x55 = 0.8f, offset_x66 = 0.8f, offset_y55 = 0.8f, offset_y66 = 0.8f;
	
	void Start()
	{
		// Top and right probes add their offsets; bottom and left probes subtract them. With every
		// offset at 0.8 and length 1, the top probe runs from (x+0.8, y+0.8) to (x+0.8, y+1.8),
		// and the left probe from (x-0.8, y-0.8) to (x-1.8, y-0.8).
		RaycastHit2D topD = Physics2D.Linecast(new Vector2(transform.position.x + offset_x, transform.position.y + offset_y), new Vector2(transform.position.x + offset_x1, transform.position.y + length + offset_y1));
		RaycastHit2D bottomD = Physics2D.Linecast(new Vector2(transform.position.x - offset_x11, transform.position.y - offset_y11), new Vector2(transform.position.x - offset_x22, transform.position.y - length - offset_y22));
		RaycastHit2D rightD = Physics2D.Linecast(new Vector2(transform.position.x + offset_x33, transform.position.y + offset_y33), new Vector2(transform.position.x + length + offset_x44, transform.position.y + offset_y44));
		RaycastHit2D leftD = Physics2D.Linecast(new Vector2(transform.position.x - offset_x55, transform.position.y - offset_y55), new Vector2(transform.position.x - length - offset_x66, transform.position.y - offset_y66));

		if (topD.collider && topD.collider.tag == "box")
		{ 
			// Each hit adds its own joint, so up to four neighbours can be welded, and each joint
			// breaks separately at breakForce.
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
