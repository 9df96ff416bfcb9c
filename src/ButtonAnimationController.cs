/*
 * Grows a UI element while the pointer is over it and shrinks it back after the pointer leaves.
 * Each repeated invoke steps the scale by speedVector, starting after animationTime seconds and
 * repeating every delay seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimationController : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler{
    public Vector2 defaultScale;
    public Vector2 toScale;
    public float delay;
    public float speedVector;
    public float animationTime;

	void Scaling(){
        // Only x is compared, so the last step may overshoot toScale by up to speedVector.
        if (transform.localScale.x < toScale.x)
        {
            transform.localScale = new Vector2(transform.localScale.x + speedVector, transform.localScale.y+speedVector);

        }
        else { CancelInvoke("Scaling"); }
	}

    void DeScaling()
    {
        if (transform.localScale.x > defaultScale.x)
        {
            transform.localScale = new Vector2(transform.localScale.x - speedVector, transform.localScale.y - speedVector);
        }
        else
        {
            CancelInvoke("DeScaling"); 
        }
    }

	private void OnEnable(){
        transform.localScale = defaultScale;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
        
        // Cancelling the opposite animation first keeps the two invokes from fighting over the
        // scale.
        CancelInvoke("DeScaling");
        InvokeRepeating("Scaling", animationTime, delay);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CancelInvoke("Scaling");
        InvokeRepeating("DeScaling", animationTime, delay);
    }
}
