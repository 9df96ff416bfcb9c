/*
 * Checks the build screen, where parts are dragged from a holder into grid slots, onto a trash
 * slot or back to a holder, and what follows from each drop: Massive.matches, the part's new
 * parent, the holder's counter text, neighbouring parts that turn, and the play buttons. Each test
 * builds its scene through the SceneTest helpers (ReadyLevel, Obj), acts through LevelScene.Drag
 * or direct calls on the components, and advances time with Host.Frame or Host.Seconds before
 * asserting. The last two tests work on single objects: a part that flips and rotates, and a
 * button that scales under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BuildTests : SceneTest
{
    /// <summary>
    /// Dropping a part on this DestroySlot object is expected to send the part back to its holder
    /// and take away its match.
    /// </summary>
    static GameObject Trash(LevelScene level) => Obj("Trash", level.panel.transform, typeof(DestroySlot));

    [Fact]
    public void PlacingSwappingAndTrashingKeepTheCounts()
    {
        LevelScene level = ReadyLevel(2, 3, 3);
        // The holder's counter reads 3 at the start, 2 once a part sits in a slot, and 3 again
        // after that slot's part is trashed.
        Text counter = level.holder.transform.Find("Text").GetComponent<Text>();
        Assert.Equal("3", counter.text);

        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        Assert.Equal(1, Massive.matches);
        Assert.Same(level.slots[0].transform, level.parts[0].transform.parent);
        Assert.Equal("2", counter.text);

        // Dropping on an occupied slot swaps: the new part takes the slot, the old one goes back
        // to the holder, and matches stays at 1.
        LevelScene.Drag(level.parts[1], level.slots[0].gameObject);
        Assert.Equal(1, Massive.matches);
        Assert.Same(level.slots[0].transform, level.parts[1].transform.parent);
        Assert.Same(level.holder.transform, level.parts[0].transform.parent);

        LevelScene.Drag(level.parts[1], Trash(level));
        Assert.Equal(0, Massive.matches);
        Assert.Same(level.holder.transform, level.parts[1].transform.parent);
        Assert.Equal("3", counter.text);
    }

    [Fact]
    public void AHolderTakesBackOnlyItsOwnPartsAndRefusesOthers()
    {
        LevelScene level = ReadyLevel();
        // A second holder whose only part is a Wheel with id 2, so the level's parts do not belong
        // to it.
        GameObject other = Obj("Holder2", level.panel.transform);
        Obj("Wheel", other.transform, typeof(Id), typeof(CanvasGroup), typeof(DragHandeler)).GetComponent<Id>().id = 2;
        Obj("Text", other.transform, typeof(Text));
        other.AddComponent<ChangeSlot>();
        Host.Frame();

        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        // The foreign holder refuses the part, which goes back to its own holder, and matches
        // stays at 1.
        LevelScene.Drag(level.parts[0], other);
        Assert.Same(level.holder.transform, level.parts[0].transform.parent);
        Assert.Equal(1, Massive.matches);

        LevelScene.Drag(level.parts[1], level.slots[1].gameObject);
        // Dropping a placed part on its own holder returns it there, again leaving matches at 1.
        LevelScene.Drag(level.parts[1], level.holder);
        Assert.Same(level.holder.transform, level.parts[1].transform.parent);
        Assert.Equal(1, Massive.matches);
    }

    [Fact]
    public void NeighboursWithRotationTurnWhenAPartIsDropped()
    {
        LevelScene level = ReadyLevel();
        GameObject rotating = Obj("Rotating", level.slots[1].transform, typeof(Id));
        rotating.GetComponent<Id>().id = 5;
        // The object sits in the slot after the drop target, so the drop on slot 0 is expected to
        // turn it by rotXright to 90° around z and change its id from 5 to To, 6.
        var rg = rotating.AddComponent<forRotationGrid>();
        rg.rotation = true;
        rg.flipX = true;
        rg.To = 6;
        rg.rotXright = new Vector3(0, 0, 90);

        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        Assert.Equal(90f, rotating.transform.localEulerAngles.z, 3);
        Assert.Equal(6, rotating.GetComponent<Id>().id);

        // Slot 3 ends the first row of three: a drop on slot 4 leaves it alone.
        rotating.transform.SetParent(level.slots[2].transform);
        // Reset to 5 so the assert below shows whether the drop on slot 4 changed it.
        rotating.GetComponent<Id>().id = 5;
        LevelScene.Drag(level.parts[1], level.slots[3].gameObject);
        Assert.Equal(5, rotating.GetComponent<Id>().id);
    }

    [Fact]
    public void ThePlayButtonsFollowThePlacedPartsAndClearSendsThemHome()
    {
        LevelScene level = ReadyLevel();
        LevelScene.Drag(level.parts[0], level.slots[0].gameObject);
        level.parts[0].transform.rotation = Quaternion.Euler(0, 0, 90);
        // After 0.4 s the buttons are expected to be shown and rot_ids[0] to carry the part's 90°
        // turn.
        Host.Seconds(0.4f);
        Assert.True(level.buttons.activeSelf);
        Assert.Equal(90f, level.massive.rot_ids[0].eulerAngles.z, 3);

        // Clear moves the part back to the holder at once; the hide animation is checked after one
        // more frame, and the buttons are inactive after another half second.
        level.massive.Clear();
        Assert.Same(level.holder.transform, level.parts[0].transform.parent);
        Host.Frame();
        Assert.Contains("hide", level.buttons.transform.GetChild(0).GetComponent<Animation>().played);
        Host.Seconds(0.5f);
        Assert.False(level.buttons.activeSelf);
    }

    [Fact]
    public void FlippingAndRotatingAPart()
    {
        GameObject part = Obj("Part", null, typeof(Id));
        var flip = part.AddComponent<changeId>();
        flip.idFrom = 3;
        flip.idTo = 4;
        flip.flipX = true;
        part.AddComponent<ItemDetectionUI>();
        Host.Frame();
        // Change swaps between idFrom and idTo: the first call gives 4 and mirrors the part (x
        // scale -1), the second gives 3 again.
        flip.Change();
        Assert.Equal(4, part.GetComponent<Id>().id);
        Assert.Equal(-1f, part.transform.localScale.x);
        flip.Change();
        Assert.Equal(3, part.GetComponent<Id>().id);

        var ui = part.GetComponent<ItemDetectionUI>();
        // Four calls are expected to bring rot and the z angle back to 0.
        for (int i = 0; i < 4; i++) ui.ChangeRotation();
        Assert.Equal(0, ui.rot);
        Assert.Equal(0f, part.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void AButtonGrowsUnderThePointerAndShrinksAfter()
    {
        GameObject button = Obj("Button");
        // Kept inactive while the fields are set, so the component starts with them.
        button.SetActive(false);
        var anim = button.AddComponent<ButtonAnimationController>();
        anim.defaultScale = Vector2.one;
        anim.toScale = new Vector2(1.2f, 1.2f);
        anim.speedVector = 0.05f;
        anim.delay = 0.02f;
        button.SetActive(true);
        var data = new PointerEventData(EventSystem.current);
        anim.OnPointerEnter(data);
        // With toScale 1.2, half a second is expected to reach the full size; the 1e-4 margin
        // allows for float steps, and leaving the pointer brings the scale back to 1.
        Host.Seconds(0.5f);
        Assert.True(button.transform.localScale.x >= 1.2f - 1e-4f);
        anim.OnPointerExit(data);
        Host.Seconds(0.5f);
        Assert.True(button.transform.localScale.x <= 1f + 1e-4f);
    }
}
