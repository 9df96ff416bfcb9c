/*
 * Acts as a drop slot that holds a stack of matchstick items, with a Text child showing how many
 * it holds. A dropped item is taken only if its Id matches the Id that child 0 had when the slot
 * was enabled. Any other item goes back to its DragHandeler default parent. Taking an item into a
 * slot that already held items also lowers Massive.matches by one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChangeSlot : MonoBehaviour, IDropHandler {
	public GameObject text;
	public int kolChild;
	public GameObject item {
		get {
			if(transform.childCount > 1) {
				return transform.GetChild(1).gameObject;
			}
			return null;
		}
	}
	
	private int startIdItem;
	
	public void OnDrop(PointerEventData eventData) {
		if(transform.childCount > 1 && DragHandeler.itemBeingDragged != null && DragHandeler.itemBeingDragged.GetComponent<Id>().id == startIdItem) {
			vfxPlayer.instance.PlayWoodTick();
			DragHandeler.itemBeingDragged.transform.SetParent(transform);
			DragHandeler.itemBeingDragged.transform.localPosition = new Vector2(0f, 0f);
			DragHandeler.itemBeingDragged.transform.parent.GetComponent<ChangeSlot>().CheckItems();
			CheckItems();
			
			Massive.matches --;			
		} else if(DragHandeler.itemBeingDragged != null && DragHandeler.itemBeingDragged.GetComponent<Id>().id == startIdItem) {
			vfxPlayer.instance.PlayWoodTick();
			DragHandeler.itemBeingDragged.transform.SetParent(transform);
			DragHandeler.itemBeingDragged.transform.localPosition = new Vector2(0f, 0f);
			DragHandeler.itemBeingDragged.transform.parent.GetComponent<ChangeSlot>().CheckItems();
			CheckItems();
			
		} else if(DragHandeler.itemBeingDragged != null && DragHandeler.itemBeingDragged.GetComponent<DragHandeler>() != null) {
			vfxPlayer.instance.PlayWoodTick();
			DragHandeler.itemBeingDragged.GetComponent<DragHandeler>().toStartParent();
			DragHandeler.itemBeingDragged.transform.localPosition = Vector2.zero;
		}
	}
	
	public void CheckItems()
    {
        if(transform.childCount > 1) {
			text.SetActive(true);
		}
		else {
			kolChild = 0;
			text.SetActive(false);
			return;
		}

        // Leaves kolChild at childCount - 1, the number of children besides the Text; e.g. two
        // items plus the Text give 2.
        for (int i = 1; i < transform.childCount; i++)
        {
            kolChild = i;
		}
		text.GetComponent<Text>().text = kolChild.ToString();
		// Keeping the Text last keeps child 0 an item for startIdItem and draws the counter over
		// the items.
		text.transform.SetAsLastSibling();
    }
	
	private void OnEnable() {
		text = transform.Find("Text").gameObject;
		CheckItems();
		if(transform.childCount > 1) {
			startIdItem = transform.GetChild(0).GetComponent<Id>().id;
		}
	}
}
