/*
 * Lets a UI matchstick be dragged onto ChangeSlot and DestroySlot drop targets, sharing the
 * dragged object through the static itemBeingDragged. While being dragged, the item is parented to
 * the Canvas and follows the pointer. The EventSystem sends OnDrop before OnEndDrag, so drop
 * targets still see itemBeingDragged set and may reparent the item. OnEndDrag then clears it and,
 * if no slot took the item, puts it back under the parent it was dragged from.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragHandeler : MonoBehaviour,  IBeginDragHandler, IDragHandler, IEndDragHandler {
	public static GameObject itemBeingDragged;
	Vector3 startPosition;
	Transform startParent;
	[HideInInspector]
	public Transform defaultParent;
	
	RectTransform panelRectTransform;
	
	void Start() {
		defaultParent = transform.parent;
		panelRectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();
	}
	
	public void OnBeginDrag(PointerEventData eventData) {
		transform.localScale = new Vector2 (transform.localScale.x + 0.3f, transform.localScale.y + 0.3f);
		itemBeingDragged = gameObject;
		startPosition = transform.position;
		startParent = transform.parent;
		// Lets raycasts pass through the item so that the slot under the pointer receives OnDrop.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	
	public void OnDrag(PointerEventData eventData) {
		defaultParent.GetComponent<ChangeSlot>().CheckItems();

		transform.position = Input.mousePosition;
		transform.parent = panelRectTransform;
		transform.SetAsLastSibling();
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		transform.localScale = new Vector2 (transform.localScale.x - 0.3f, transform.localScale.y - 0.3f);
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		itemBeingDragged = null;
		// When the item ends up in a slot, SetSlot then recentres it, replacing this restored
		// start position.
		transform.position = startPosition;
		SetSlot();
		if(transform.parent == panelRectTransform) {
			transform.parent = startParent;
		}
	}
	
	public void toStartParent() {
		transform.parent = defaultParent;
		transform.localPosition = new Vector2(0f, 0f);
		SetSlot();
	}
	
	public void SetSlot() {
		if(transform.parent.GetComponent<ChangeSlot>() != null) {
			transform.localPosition = new Vector2(0f, 0f);
			transform.eulerAngles = new Vector3(0, 0, 0);
			transform.GetComponent<RectTransform>().sizeDelta = new Vector2(50f, 50f);
			transform.parent.GetComponent<ChangeSlot>().CheckItems();
		}
	}
}
