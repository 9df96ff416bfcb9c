/*
 * Hover thruster for a 2D body. 0.2 s after Start it turns hovering on if a FixedJoint2D is
 * attached; otherwise it only slows its particles. While hovering, each physics step casts a ray
 * along the object's local down axis and pushes up harder the closer the ground is.
 */
using UnityEngine;

public class Thruster2D : MonoBehaviour {
    public float thrusterStrength;
    public float thrusterDistance;

    private ParticleSystem particle;
    private float mass;
    public LayerMask layer;

    private bool hover;

    private void Awake()
    {
        hover = false;
        mass = GetComponent<Rigidbody2D>().mass;
        particle = transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        soundPlay.playHover = true;
        Invoke("Hovering", 0.2f);
    }

    void Hovering()
    {
        if (GetComponent<FixedJoint2D>() != null)
        {
            hover = true;
        }else
        {
            particle.startSpeed = 0.5f;
        }
    }

    private void OnDrawGizmos()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up * -1, thrusterDistance, layer);
        if (hit.collider != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, hit.point);
            Gizmos.DrawSphere(hit.point, 0.5f);
        }
        else
        {
            Gizmos.color = Color.red;
            // The miss line is drawn along world down, while the ray follows the object's
            // rotation, so the two differ once the object tilts.
            Gizmos.DrawLine(transform.position, transform.position - Vector3.up * thrusterDistance);
        }
    }

    private void FixedUpdate()
    {
        if (hover)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up * -1, thrusterDistance, layer);

            if (hit.collider != null)
            {
                Vector3 destination;

                // Linear falloff: with thrusterDistance 4 and a hit at 1, forceFactor is 0.75, and
                // a hit at the full distance gives zero.
                float forceFactor = 1f - (hit.distance / thrusterDistance);

                destination = transform.up * thrusterStrength * forceFactor;
                
                // Multiplying by mass gives the same lift per unit of mass whatever the body
                // weighs.
                destination = destination * Time.deltaTime * mass;
                
                GetComponent<Rigidbody2D>().AddForceAtPosition(destination, transform.position);

                particle.startSpeed = transform.position.y - hit.point.y + 0.2f;
                particle.transform.eulerAngles = new Vector3(90, 0, 0);
            }
            else
            {
                particle.startSpeed = 1f;
            }
        }
    }
}
