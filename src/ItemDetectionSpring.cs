/*
 * Makes a spring between neighbouring blocks and draws it as a line. Spawn probes above and below
 * when y is set, and right and left when x is set. For each hit it adds a SpringJoint2D with
 * length 1.5 and frequency 20, and records the two ends in ropeShooter and connect. Start then
 * sets the collision rule for layers 9 and 10, and LateUpdate draws a line between the two ends
 * every frame.
 */
using UnityEngine;

public class ItemDetectionSpring : MonoBehaviour
{
	public GameObject ropeShooter, connect;
	public LineRenderer lineRenderer;
	public Vector3 offset_x;
	public bool x, y;
	public int size = 2;
	int length = 1;

	void Start()
	{
		// The layer 9/10 setting is global, so the spring that starts last decides it for all
		// springs.
		Physics2D.IgnoreLayerCollision (9, 10, false);
		lineRenderer = GetComponent<LineRenderer> ();
		Spawn ();
		// p counts the ends that Spawn left null; those fall back to this object. If both ends are
		// null, or both are tagged "spring", p is 2 and the layers keep colliding. Otherwise, for
		// example when one end is found, p is 1 and the layers ignore each other.
		int p = 0;
		if (ropeShooter == null)
		{
			ropeShooter = gameObject;
			p++;
		}
		if (connect == null)
		{
			connect = gameObject;
			p++;
		}

		if (connect.tag == "spring" && ropeShooter.tag == "spring")
		{
			p = 2;
		}

		if (p < 2)
		{
			Physics2D.IgnoreLayerCollision (9, 10, true);
		}
	}

	public void Spawn()
	{
		RaycastHit2D topD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.8f), new Vector2(transform.position.x, transform.position.y + length));
		RaycastHit2D bottomD = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.8f), new Vector2(transform.position.x, transform.position.y - length));
		RaycastHit2D rightD = Physics2D.Linecast(new Vector2(transform.position.x + 0.8f, transform.position.y), new Vector2(transform.position.x + length, transform.position.y));
		RaycastHit2D leftD = Physics2D.Linecast(new Vector2(transform.position.x - 0.8f, transform.position.y), new Vector2(transform.position.x - length, transform.position.y));
		
		if (y)
		{
			if (topD.collider)
			{ 
				ropeShooter = topD.rigidbody != null ? topD.rigidbody.gameObject : gameObject;
				SpringJoint2D lockBlockTop = gameObject.AddComponent(typeof(SpringJoint2D)) as SpringJoint2D;
				lockBlockTop.connectedBody = topD.rigidbody;
				lockBlockTop.autoConfigureDistance = false;
				lockBlockTop.distance = 1.5f;
				// Zeroes the raw z component of the rotation quaternion, not an Euler angle.
				transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, 0, transform.rotation.w);
				lockBlockTop.frequency = 20;
			}

			if (bottomD.collider)
			{ 
				// A hit without a Rigidbody2D throws here and falls back to this object, as the
				// ternaries do elsewhere.
				try
				{
					connect = bottomD.rigidbody.gameObject;
				}
				catch
				{
					connect = gameObject;
				}

				SpringJoint2D lockBlockBottom = gameObject.AddComponent (typeof(SpringJoint2D)) as SpringJoint2D;
				lockBlockBottom.autoConfigureDistance = false;
				lockBlockBottom.distance = 1.5f;
				lockBlockBottom.connectedBody = bottomD.rigidbody;
				lockBlockBottom.frequency = 20;
			}
		}

		// If x and y are both set, the horizontal hits overwrite the ends chosen above.
		if (x)
		{
			if (rightD.collider)
			{ 
				ropeShooter = rightD.rigidbody != null ? rightD.rigidbody.gameObject : gameObject;
				SpringJoint2D lockBlockRight = gameObject.AddComponent (typeof(SpringJoint2D)) as SpringJoint2D;
				lockBlockRight.connectedBody = rightD.rigidbody;
				lockBlockRight.autoConfigureDistance = false;
				lockBlockRight.distance = 1.5f;
				transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, 0, transform.rotation.w);
				lockBlockRight.frequency = 20;
			}

			if (leftD.collider)
			{ 
				connect = leftD.rigidbody != null ? leftD.rigidbody.gameObject : gameObject;
				SpringJoint2D lockBlockLeft = gameObject.AddComponent (typeof(SpringJoint2D)) as SpringJoint2D;
				lockBlockLeft.autoConfigureDistance = false;
				lockBlockLeft.distance = 1.5f;
				lockBlockLeft.connectedBody = leftD.rigidbody;
				lockBlockLeft.frequency = 20;
			}
		}
	}
	void LateUpdate()
	{
		lineRenderer.enabled = true;
		lineRenderer.SetVertexCount (2);
		// offset_x shifts the start of the line one way and the end the other way.
		lineRenderer.SetPosition (0, ropeShooter.transform.position + offset_x);
		lineRenderer.SetPosition (1, connect.transform.position - offset_x);
	}
}
