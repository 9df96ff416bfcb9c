/*
 * An on-screen stick. While the pointer drags on it, InputDirection is the pointer's offset from
 * the stick's centre divided by half its size, at most 1 long, with x for horizontal and z for
 * vertical. It goes back to zero when the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Vector3 InputDirection { get; private set; }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        Vector2 offset = eventData.position - (Vector2)transform.position;
        Vector3 direction = new Vector3(offset.x / (size.x / 2), 0, offset.y / (size.y / 2));
        InputDirection = direction.magnitude > 1 ? direction.normalized : direction;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        InputDirection = Vector3.zero;
    }

    public float Horizontal()
    {
        return InputDirection.x;
    }

    public float Vertical()
    {
        return InputDirection.z;
    }
}
