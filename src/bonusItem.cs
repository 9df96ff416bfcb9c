/*
 * Shatters on contact with a Rigidbody2D body outside layer 10 and not tagged stone, spawning
 * breakIce in its place and destroying itself.
 */
using UnityEngine;

public class bonusItem : MonoBehaviour
{   
    private bool isTrigger;
    public bool isBonus;
    public GameObject breakIce;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != 10 && other.tag != "stone" && other.GetComponent<Rigidbody2D>() != null)
        {
            // isTrigger keeps a bonus item from adding to Array.checkBonuses more than once.
            if (isTrigger == false && isBonus == true)
            {
                Array.checkBonuses += 1;
                isTrigger = true;
            }
            Instantiate(breakIce, transform.position, Quaternion.identity);
            print(other);
            Destroy(gameObject);
        }
    }
}
