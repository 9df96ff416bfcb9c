/*
 * A drop target that takes the dragged item out of play. It lowers Massive.matches, sends the item
 * back to its DragHandeler default parent, centred and sized 45 by 45, and refreshes that parent's
 * ChangeSlot counter, so the default parent must carry a ChangeSlot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DestroySlot : MonoBehaviour, IDropHandler {
	public void OnDrop(PointerEventData eventData) {
		if(DragHandeler.itemBeingDragged != null) {
			if(vfxPlayer.instance != null) {
				vfxPlayer.instance.PlayWoodTick();
			}
			Massive.matches --;
			DragHandeler.itemBeingDragged.transform.SetParent(DragHandeler.itemBeingDragged.GetComponent<DragHandeler>().defaultParent);
			DragHandeler.itemBeingDragged.transform.localPosition = new Vector2(0, 0);
			DragHandeler.itemBeingDragged.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(45, 45);
			DragHandeler.itemBeingDragged.transform.parent.GetComponent<ChangeSlot>().CheckItems();
		}
		
	}
}
