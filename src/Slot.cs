/*
 * A grid slot that accepts dragged parts. Every drop first re-orients rotatable parts around the
 * slot: placed neighbours with forRotationGrid turn toward it, and the dragged part turns toward
 * any neighbour holding a connect part, with Id switched between To and startId. Then an occupied
 * slot sends its old part back to its holder and takes the dragged part. An empty slot takes the
 * dragged part, increments Massive.matches and plays the slot sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IDropHandler {
    public int number;

    /// <summary>
    /// Returns the first child as the held part, or null when the slot is empty; the later if
    /// (item) uses Unity's implicit bool check on this.
    /// </summary>
    GameObject item {
        get{
            if(transform.childCount > 0){
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }

    AudioSource sound;
    Massive mas;
    /// <summary>
    /// Both lookups need objects named SlotEffect and Canvas in the scene, and the Canvas must
    /// carry Massive.
    /// </summary>
    void Start(){
        sound = GameObject.Find("SlotEffect").GetComponent<AudioSource>();
        mas = GameObject.Find("Canvas").GetComponent<Massive>(); 
    }

    /// <summary>
    /// The checks read neighbouring slots by index: for number 7 and m 5 they read slots 7, 5, 1
    /// and 11. Slots 7 and 5 are read only while they lie in the same row of m as this slot. An
    /// index outside the array throws and the catch skips only that side, so slots at the edge
    /// still run their other checks.
    /// </summary>
    private void ChangeRotation(Slot slot){
        //up
        try {
            // Only a neighbour holding a forRotationGrid part is touched, and only while that
            // part's rotation flag is on.
            if(slot.number % mas.m != 0 && mas.slots[slot.number].transform.childCount > 0 && mas.slots[slot.number].transform.GetChild(0).GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = mas.slots[slot.number].transform.GetChild(0).GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    rg.transform.localEulerAngles = rg.rotXright;
                    // If both flips are set, the second assignment wins. On the vertical sides
                    // flipX picks To and flipY picks startId; the horizontal sides reverse this
                    // pairing.
                    if(rg.flipX){
                        rg.GetComponent<Id>().id = rg.To;
                    }
                    if(rg.flipY){
                        rg.GetComponent<Id>().id = rg.startId;
                    }
                }
                print(mas.slots[slot.number].transform.GetChild(0));
            }
        }
        catch {
            print("Error");
        }

        //down
        try {
            if((slot.number - 1) % mas.m != 0 && mas.slots[slot.number - 2].transform.childCount > 0 && mas.slots[slot.number - 2].transform.GetChild(0).GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = mas.slots[slot.number - 2].transform.GetChild(0).GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    rg.transform.localEulerAngles = rg.rotXleft;
                    if(rg.flipX){
                        rg.GetComponent<Id>().id = rg.To;
                    }
                    if(rg.flipY){
                        rg.GetComponent<Id>().id = rg.startId;
                    }
                }
                print(mas.slots[slot.number - 2].transform.GetChild(0));
            }
        }
        catch {
            print("Error");
        }
        
        //leftx|
        try{
            // Horizontal neighbours get rotYbottom or rotYtop instead of the X rotations.
            if(mas.slots[slot.number - (mas.m + 1)].transform.childCount > 0 && mas.slots[slot.number - (mas.m + 1)].transform.GetChild(0).GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = mas.slots[slot.number - (mas.m + 1)].transform.GetChild(0).GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    rg.transform.localEulerAngles = rg.rotYbottom;
                    if(rg.flipX){
                        rg.GetComponent<Id>().id = rg.startId;
                    }
                    if(rg.flipY){
                        rg.GetComponent<Id>().id = rg.To;
                    }
                }
                print(mas.slots[slot.number - (mas.m + 1)].transform.GetChild(0));
            }
        }
        catch {
            print("Error");
        }

        //|xright
        try{
            if(mas.slots[slot.number + (mas.m - 1)].transform.childCount > 0 && mas.slots[slot.number + (mas.m - 1)].transform.GetChild(0).GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = mas.slots[slot.number + (mas.m - 1)].transform.GetChild(0).GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    rg.transform.localEulerAngles = rg.rotYtop;
                    if(rg.flipX){
                        rg.GetComponent<Id>().id = rg.startId;
                    }
                    if(rg.flipY){
                        rg.GetComponent<Id>().id = rg.To;
                    }
                }
                print(mas.slots[slot.number + (mas.m - 1)].transform.GetChild(0));
            }
        }
        catch {
            print("Error");
        }
        //up

        try {
            // This second group turns the dragged part instead, whenever the neighbour holds a
            // connect part. On each side it uses the rotation opposite to the one the first group
            // gives a neighbour. If nothing is being dragged, the access throws and the check is
            // skipped.
            if(slot.number % mas.m != 0 && (mas.slots[slot.number].transform.childCount > 0) && 
            (mas.slots[slot.number].transform.GetChild(0).GetComponent<connect>() != null)
            && (DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>() != null)){
                forRotationGrid rg;
                rg = DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    DragHandeler.itemBeingDragged.transform.localEulerAngles = rg.rotXleft;
                    if(rg.flipX){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.To;
                    }
                    if(rg.flipY){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.startId;
                    }
                }
            }
        }
        catch {
            print("Error");
        }

        //down
        try {
            if((slot.number - 1) % mas.m != 0 && (mas.slots[slot.number - 2].transform.childCount > 0)
            && (mas.slots[slot.number - 2].transform.GetChild(0).GetComponent<connect>() != null)
            && (DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>() != null)){
                forRotationGrid rg;
                rg = DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    DragHandeler.itemBeingDragged.transform.localEulerAngles = rg.rotXright;
                    if(rg.flipX){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.To;
                    }
                    if(rg.flipY){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.startId;
                    }
                }
            }
        }
        catch {
            print("Error");
        }
        
        //leftx|
        try{
            // Unlike the checks above, the last two fail silently without printing Error.
            if(mas.slots[slot.number - (mas.m + 1)].transform.childCount > 0
            && mas.slots[slot.number - (mas.m + 1)].transform.GetChild(0).GetComponent<connect>() != null &&
            DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    DragHandeler.itemBeingDragged.transform.localEulerAngles = rg.rotYtop;
                    if(rg.flipX){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.startId;
                    }
                    if(rg.flipY){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.To;
                    }
                }
            }
        }
        catch { }

        //|xright
        try{
            if(mas.slots[slot.number + (mas.m - 1)].transform.childCount > 0 
            && mas.slots[slot.number + (mas.m - 1)].transform.GetChild(0).GetComponent<connect>() != null 
            && DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>() != null){
                forRotationGrid rg;
                rg = DragHandeler.itemBeingDragged.GetComponent<forRotationGrid>();
                if(rg.rotation == true){
                    DragHandeler.itemBeingDragged.transform.localEulerAngles = rg.rotYbottom;
                    if(rg.flipX){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.startId;
                    }
                    if(rg.flipY){
                        DragHandeler.itemBeingDragged.GetComponent<Id>().id = rg.To;
                    }
                }
            }
        }
        catch {}
    }

    /// <summary>
    /// ChangeRotation runs before the drop is resolved, so the neighbours and the dragged part are
    /// turned even when the drop is a swap.
    /// </summary>
    public void OnDrop(PointerEventData eventData){
        print("drop");

        ChangeRotation(this);

        //перемещение
        if (item) {
            // For a swap, the part already here goes back to its DragHandeler.defaultParent with
            // zero position and a 50 by 50 rect, and that holder re-checks its items.
            Transform take = transform.GetChild(0);

            take.parent = take.GetComponent<DragHandeler>().defaultParent;
            take.localPosition = new Vector2(0,0);
            take.GetComponent<RectTransform>().sizeDelta = new Vector2(50,50);
            take.parent.GetComponent<ChangeSlot>().CheckItems();
            
            take.GetComponent<DragHandeler>().toStartParent();

            // The position is zeroed both before and after toStartParent, so the part ends centred
            // under whichever parent it finishes under.
            take.localPosition = Vector2.zero;
            // The tick plays only when a vfxPlayer instance exists; the placement branch below
            // catches the failure instead.
            if(vfxPlayer.instance != null){
                vfxPlayer.instance.PlayTick();
            }
            try{
                // Once the dragged part is parented here, item is non-null again. The placement
                // branch below is then skipped, so a swap never adds to Massive.matches. A null
                // dragged part throws here and is only logged.
                DragHandeler.itemBeingDragged.transform.SetParent(transform);
            }
            catch{
                Debug.Log("Set parrent error");
            }
        }

        //просто помещение
        if(DragHandeler.itemBeingDragged != null && !item){
            // Only a drop into an empty slot while something is being dragged counts toward
            // Massive.matches.
            Massive.matches++;
            DragHandeler.itemBeingDragged.transform.SetParent(transform);
            sound.Play();
            // Without a vfxPlayer instance the call throws and only a message is printed; the part
            // has already been placed.
            try{
                vfxPlayer.instance.PlayTick();
            }
            catch{
                print("Please load menu.");
            }
        }
    }
}
