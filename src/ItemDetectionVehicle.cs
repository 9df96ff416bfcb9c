/*
 * Attaches a wheel to an adjacent "box" block through a WheelJoint2D that the object must already
 * carry. Start runs Spawn, which probes all four sides. For each box hit, it picks a
 * connectedAnchor from that block's rotation and connects the joint to it. All sides share the one
 * joint, so with several hits the last in the order top, bottom, right, left wins.
 */
using UnityEngine;

public class ItemDetectionVehicle : MonoBehaviour
{
	public int size = 2;
	int length = 1;

	void Start()
	{
		Spawn ();
	}

	public void Spawn()
	{
		RaycastHit2D topD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.8f), new Vector2(transform.position.x, transform.position.y + length));
		RaycastHit2D bottomD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.8f), new Vector2(transform.position.x, transform.position.y - length));
		RaycastHit2D rightD = Physics2D.Linecast(new Vector2(transform.position.x + 0.8f, transform.position.y), new Vector2(transform.position.x + length, transform.position.y));
		RaycastHit2D leftD = Physics2D.Linecast(new Vector2(transform.position.x - 0.8f, transform.position.y), new Vector2(transform.position.x - length, transform.position.y));
		
		if (topD.collider && topD.collider.tag == "box")
		{ 
			// GetComponent returns the existing joint and adds none; without one, the assignments
			// below have no object to set.
			WheelJoint2D lockBlockTop = gameObject.GetComponent(typeof(WheelJoint2D)) as WheelJoint2D;

			// Rotation is rounded to whole degrees before matching, so 89.6 counts as 90.
			// eulerAngles.z lies in 0–360, so 359.7 rounds to 360 and, like 0 or any other angle,
			// takes the final branch.
			if (Mathf.RoundToInt(topD.transform.eulerAngles.z) == 90)
			{
				lockBlockTop.connectedAnchor = new Vector2(-0.6811541f, -0.009868227f);
			}
			else if (Mathf.RoundToInt(topD.transform.eulerAngles.z) == 180)
			{
				lockBlockTop.connectedAnchor = new Vector2(-0.000974006f, 0.670686f);
			}
			else if (Mathf.RoundToInt(topD.transform.eulerAngles.z) == 270)
			{
				lockBlockTop.connectedAnchor = new Vector2(0.6979272f, -0.02574609f);
			}
			else
			{
				lockBlockTop.connectedAnchor = new Vector2(0, -4.962493f);
			}
			
			lockBlockTop.connectedBody = topD.rigidbody;
		}
		
		if (bottomD.collider && bottomD.collider.tag == "box")
		{ 
			// This is the same joint as above, so a bottom hit overwrites the anchor and body that
			// a top hit set.
			WheelJoint2D lockBlockBottom = gameObject.GetComponent(typeof(WheelJoint2D)) as WheelJoint2D;

			if (Mathf.RoundToInt(bottomD.transform.eulerAngles.z) == 180)
			{
				lockBlockBottom.connectedAnchor = new Vector2(-0.006975987f, -0.6790418f);
			}
			else if (Mathf.RoundToInt(bottomD.transform.eulerAngles.z) == 90)
			{
				lockBlockBottom.connectedAnchor = new Vector2(0.6747725f, 0.0007569691f);
			}
			else if (Mathf.RoundToInt(bottomD.transform.eulerAngles.z) == 270)
			{
				lockBlockBottom.connectedAnchor = new Vector2(-0.6733893f, 0.0007042191f);
			}
			else
			{
				lockBlockBottom.connectedAnchor = new Vector2(0, 4.962493f);
			}

			lockBlockBottom.connectedBody = bottomD.rigidbody;
		}
		
		if (rightD.collider && rightD.collider.tag == "box")
		{
			WheelJoint2D lockBlockRight = gameObject.GetComponent(typeof(WheelJoint2D)) as WheelJoint2D;
			
			if (Mathf.RoundToInt(rightD.transform.eulerAngles.z) == 270)
			{
				lockBlockRight.connectedAnchor = new Vector2(0.007300933f, -0.6726893f);
			}
			else if (Mathf.RoundToInt(rightD.transform.eulerAngles.z) == 90)
			{
				lockBlockRight.connectedAnchor = new Vector2(0.01467468f, 0.6814178f);
			}
			else if (Mathf.RoundToInt(rightD.transform.eulerAngles.z) == 180)
			{
				lockBlockRight.connectedAnchor = new Vector2(0.6727516f, -0.01194952f);
			}
			else
			{
				// Logs the angle whenever the right-side match falls through.
				print (rightD.transform.eulerAngles.z);
				lockBlockRight.connectedAnchor = new Vector2(-4.962493f, 0);
			}

			lockBlockRight.connectedBody = rightD.rigidbody;
		}
		
		// Each side tables its own anchors, so the order of cases differs per side while covering
		// the same three angles.
		if (leftD.collider && leftD.collider.tag == "box")
		{ 
			WheelJoint2D lockBlockLeft = gameObject.GetComponent(typeof(WheelJoint2D)) as WheelJoint2D;
			
			if (Mathf.RoundToInt(leftD.transform.eulerAngles.z) == 180)
			{
				lockBlockLeft.connectedAnchor = new Vector2(-0.6691073f, 0.006089739f);
			}
			else if (Mathf.RoundToInt(leftD.transform.eulerAngles.z) == 90)
			{
				lockBlockLeft.connectedAnchor = new Vector2(-0.006089643f, -0.6691069f);
			}
			else if (Mathf.RoundToInt(leftD.transform.eulerAngles.z) == 270)
			{
				lockBlockLeft.connectedAnchor = new Vector2(-0.001789724f, 0.6702004f);
			}
			else
			{
				lockBlockLeft.connectedAnchor = new Vector2(4.962493f, 0);
			}

			lockBlockLeft.connectedBody = leftD.rigidbody;
		}
	}	
}
