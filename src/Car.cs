/*
 * Moves the object left at carSpeed units per second every frame and destroys it when it enters a
 * trigger tagged grid.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    /* Float */
    public float carSpeed;

    void Destroy(Collider2D collision){ 
        if(collision.gameObject.CompareTag("grid")){
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collision){
		if(collision.gameObject.CompareTag("grid")){
			Destroy(gameObject);
		}
	}

    void Update()
    {
        /* Moving model */
        transform.Translate(Vector2.left * carSpeed * Time.deltaTime);
    }
}
