/*
 * Edits a sandbox level with the mouse. Depending on the selected tool, a click starts a coroutine
 * that draws blocks, flood-fills them, places or erases a rectangle of them, or erases single
 * blocks on a grid under a Map object. Update turns presses into these coroutines, and turns
 * releases into clearing their loop flags. Each placing action opens an undo entry with
 * CreateEvent, pushes every block PlaceCubeNear creates onto events[eventCount], and then
 * increments eventCount. Cancel undoes the latest entry by destroying its blocks. Spawn and finish
 * blocks (ids 18 and 19) are kept single and are flagged in PlayerPrefs under the level name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Placer : MonoBehaviour
{
    //Settings

    public Material material;
    private Grid grid;
    /// <summary>
    /// Prefabs indexed by block id. PlaceCubeNear instantiates blocks[id], so an id outside the
    /// array only logs an error.
    /// </summary>
    public GameObject[] blocks;
    /// <summary>
    /// Block id used for placing. Update overwrites it each frame from the scroll panel's
    /// selectedPanID whenever the pointer is not over UI.
    /// </summary>
    public int currentId = 0;
    private float z = 0.0005f;
    /// <summary>
    /// Loop flags for the coroutines. Each coroutine runs while its flag is true, so clearing the
    /// flag (on mouse release or in ChangeOption) ends that coroutine at its next check.
    /// </summary>
    private bool drawing, rectangle, filling, erasing, eraserectangle;
    /// <summary>
    /// Undo history: key n holds the transforms placed by the n-th action. eventCount is the next
    /// free key, so entries at or above it are reused and cleared by CreateEvent.
    /// </summary>
    public Dictionary<int, Stack<Transform>> events = new Dictionary<int, Stack<Transform>>();
    /// <summary>
    /// Pointer id passed to IsPointerOverGameObject; Awake sets it to 0.
    /// </summary>
    private int fingerID = -1;
    private Transform map;
    /// <summary>
    /// Number of expansion rounds in the current fill; reaching 400 stops the spreading.
    /// </summary>
    public int waves = 0;
    /// <summary>
    /// Fill cells that placed a block and are still waiting one fixed update before spreading. The
    /// fill is closed as one undo entry when this count returns to 0.
    /// </summary>
    private int fillsWaiting = 0;
    public int eventCount = 0;
    public Transform[] tools;
    public bool spawner = false, finish = false;
    private GameObject spawn;
    /// <summary>
    /// Rectangle preview in GUI pixels, shared by Rectangle and EraseRectangle and drawn by OnGUI.
    /// </summary>
    private Rect rect;
    public OPTIONS options;

    public enum OPTIONS
    {
        Draw,
        Rectangle,
        Fill,
        Erase,
        None,
        EraseRectangle
    }

    //Methods
    void Awake()
    {
        fingerID = 0;
        grid = FindObjectOfType<Grid>();
        // Reuses an existing Map object as the parent for placed blocks, and creates one if the
        // scene has none.
        if (GameObject.Find("Map") == false)
            map = new GameObject("Map").transform;
        else
            map = GameObject.Find("Map").transform;
        Select(0);
        ChangeOption("draw");
    }

    /// <summary>
    /// Highlights tool s by enabling the Image child of tools[s] and disabling it on every other
    /// tool. An s outside the range disables all of them.
    /// </summary>
    private void Select(int s)
    {
        for (int i = 0; i < tools.Length; i++)
        {
            if (i == s)
                tools[i].Find("Image").gameObject.SetActive(true);
            else
                tools[i].Find("Image").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Every loop flag is cleared first, so a running draw, rectangle or erase coroutine stops at
    /// its next check even when the tool stays the same. An unknown string clears the flags but
    /// leaves options unchanged.
    /// </summary>
    public void ChangeOption(string op)
    {
        drawing = false;
        rectangle = false;
        filling = false;
        erasing = false;
        eraserectangle = false;
        switch (op)
        {
            case "draw":
                Select(0);
                options = OPTIONS.Draw;
                break;
            case "rectangle":
                Select(1);
                options = OPTIONS.Rectangle;
                break;
            case "fill":
                Select(2);
                options = OPTIONS.Fill;
                break;
            case "erase":
                Select(3);
                options = OPTIONS.Erase;
                break;
            case "eraserec":
                Select(4);
                options = OPTIONS.EraseRectangle;
                break;
        }
    }

    /// <summary>
    /// Undoes the latest action by destroying every object in its stack. Objects already destroyed,
    /// for instance by the eraser, compare equal to null and are skipped. The stack itself stays
    /// and is cleared when CreateEvent reuses that key.
    /// </summary>
    public void Cancel()
    {
        if (eventCount > 0)
        {
            foreach (Transform ob in events[eventCount - 1])
            {
                if (ob != null)
                    Destroy(ob.gameObject);
            }
            eventCount--;
        }
    }

    void Update()
    {
        // Releases are handled before the UI check, so letting go over a UI element still ends the
        // stroke.
        if (Input.GetMouseButtonUp(0))
        {
            if (options == OPTIONS.Draw)
            {
                drawing = false;
                StopCoroutine("Draw");
            }
            else if (options == OPTIONS.Rectangle)
            {
                rectangle = false;
            }
            else  if (options == OPTIONS.Erase)
            {
                erasing = false;
            }
            else if (options == OPTIONS.EraseRectangle)
            {
                eraserectangle = false;
            }
        }

        // Presses over UI return here, so tapping a tool button does not also act on the level
        // behind it.
        if (EventSystem.current.IsPointerOverGameObject(fingerID) == true) //If we clicked at ui
        {
            return;
        }

        currentId = FindObjectOfType<IndependenceScrolling>().selectedPanID;
        // In each mode except Fill, a press starts a coroutine only when that mode's flag is
        // false, so a press while one still runs starts no second copy. Fill starts on every
        // click.
        if (Input.GetMouseButtonDown(0))
        {
            if (options == OPTIONS.Fill)
            {
                //Fill Mode
                filling = false;
                // Each click starts a fresh fill: waves is reset and filling is cleared, so the
                // first Fill call opens a new undo entry.
                waves = 0;
                StartCoroutine(Fill(Camera.main.ScreenToWorldPoint(Input.mousePosition)));
            }
            else if (options == OPTIONS.Draw)
            {
                //Draw
                if (drawing == false)
                {
                    drawing = true;
                    StartCoroutine(Draw());

                }
            }
            else if (options == OPTIONS.Rectangle)
            {
                //Rectangle
                if (rectangle == false)
                {
                    rectangle = true;
                    StartCoroutine(Rectangle());
                }
            }
            else if (options == OPTIONS.Erase)
            {
                //Erase
                if (erasing == false)
                {
                    erasing = true;
                    StartCoroutine(Erase());
                }
            }
            else if (options == OPTIONS.EraseRectangle)
            {
                if (eraserectangle == false)
                {
                    eraserectangle = true;
                    StartCoroutine(EraseRectangle());
                }
            }


        }
    }

    /// <summary>
    /// Opens the undo entry at eventCount, reusing and clearing an existing stack so an undone
    /// entry gets overwritten. Map is looked up again because SavingSandboxLevel replaces the Map
    /// object when it clears or loads a level.
    /// </summary>
    private void CreateEvent()
    {
        map = GameObject.Find("Map").transform;
        if (events.ContainsKey(eventCount) == false)
            events.Add(eventCount, new Stack<Transform>());
        else
            events[eventCount].Clear();
    }


    /// <summary>
    /// Erases the block under the pointer once per fixed update while the button is held. No undo
    /// entry is opened, so these erasures are not undone by Cancel.
    /// </summary>
    IEnumerator Erase()
    {
        while (erasing)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            // Destroy(hit.point) calls this class's Vector2 overload. It raycasts again at that
            // point and also clears the spawn or finish PlayerPrefs flag.
            if (hit.collider != null && hit.collider.gameObject.layer != 14)
                Destroy(hit.point);
            yield return new WaitForFixedUpdate();
        }
        erasing = false;
    }

    /// <summary>
    /// Paints while the button is held. A layer 14 hit gets a new block, and a block with a
    /// different id is replaced. A block with the current id is left alone, so holding still adds
    /// nothing. Everything placed in the stroke forms one undo entry, counted after release.
    /// </summary>
    IEnumerator Draw()
    {
        CreateEvent();

        while (drawing == true)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null && hit.collider.gameObject.layer == 14)
            {
                PlaceCubeNear(hit.point, currentId);
            }
            else if(hit.collider != null && currentId != hit.collider.GetComponent<Id>().id)
            {
                Destroy(hit.point);
                PlaceCubeNear(hit.point, currentId);
            }
            yield return new WaitForFixedUpdate();
        }
        eventCount++;
    }

    /// <summary>
    /// Flood fill by recursive coroutines. Each call that finds its point empty places a block,
    /// waits one fixed update, then starts four calls one grid step away (1.33 in x, 1.31 in y).
    /// Occupied points end a branch, so existing blocks bound the fill. For a click on an empty
    /// cell at (0,0), the block is placed, fillsWaiting goes from 1 back to 0, and calls start at
    /// (1.33,0), (-1.33,0), (0,1.31) and (0,-1.31); then waves becomes 1.
    /// </summary>
    IEnumerator Fill(Vector2 pos)
    {
        // Only the first call of a fill opens the undo entry. Later calls see filling already
        // true, or waves above 0 once the entry is closed.
        if (filling == false && waves == 0)
        {
            CreateEvent();
            filling = true;
        }
        if (isset(pos) == false)
        {
            PlaceCubeNear(pos, currentId);
            // Spawn and finish are single blocks: setting waves to 400 makes this first cell end
            // the fill without spreading.
            if (currentId == 18 || currentId == 19)
                waves = 400;
            fillsWaiting++;
            yield return new WaitForFixedUpdate();
            fillsWaiting--;
            // Space with no border would spread without end, so after 400 rounds the fill stops
            // and closes the entry if it is still open.
            if (waves >= 400)
            {
                if(filling == true)
                {
                    eventCount++;
                    filling = false;
                   
                }
                yield break;
            }
            // StartCoroutine runs each child up to its first yield right away, so children that
            // place a block have already raised fillsWaiting before the check below.
            StartCoroutine(Fill(new Vector2(pos.x + 1.33f, pos.y)));
            StartCoroutine(Fill(new Vector2(pos.x - 1.33f, pos.y)));
            StartCoroutine(Fill(new Vector2(pos.x, pos.y + 1.31f)));
            StartCoroutine(Fill(new Vector2(pos.x, pos.y - 1.31f)));
            waves++;
            // An enclosed area ends before 400 waves: the fill is one event once no cell waits.
            if (fillsWaiting == 0 && filling == true)
            {
                eventCount++;
                filling = false;
            }

            
        }

    }

    /// <summary>
    /// Drags a rectangle from the pressed grid point to the grid point under the pointer, updating
    /// the preview each fixed update. On release it replaces every cell inside with the current
    /// block, as one undo entry.
    /// </summary>
    IEnumerator Rectangle()
    {
        CreateEvent();
        RaycastHit2D hits = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        Vector3 startPos = grid.GetNearestPointOnGrid(hits.point);
        // Spawn and finish take one cell, so they are placed at the start point at once and the
        // preview is emptied.
        if (currentId == 18 || currentId == 19) //spawn && finish
        {
            PlaceCubeNear(startPos, currentId);
            eventCount++;
            rect = Rect.zero;
            yield break;
        }

        Vector3 curPos = startPos;

        while (rectangle)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                // curPos follows the pointer only while the ray hits a collider, so dragging over
                // empty space keeps the last corner.
                if (curPos.x != grid.GetNearestPointOnGrid(hit.point).x)
                    curPos.x = grid.GetNearestPointOnGrid(hit.point).x;
                if (curPos.y != grid.GetNearestPointOnGrid(hit.point).y)
                    curPos.y = grid.GetNearestPointOnGrid(hit.point).y;
            }
            rect = new Rect(WorldToGuiPoint(startPos), WorldToGuiPoint(-startPos) - WorldToGuiPoint(-curPos));
            yield return new WaitForFixedUpdate();
        }


        //Fill Rectangle
        if (startPos.x <= curPos.x && startPos.y <= curPos.y)
        {
            //up_right
            for (float x = startPos.x; x <= curPos.x; x += 1.33f)
            {
                // The branch is picked by the corner's direction from the start, so each loop
                // steps towards curPos, and both ends are included. A corner level with the start
                // takes the first branch whose tests hold. For start (0,0) and corner
                // (2.66,-1.31), down_right runs over x = 0, 1.33 and 2.66 (as far as the float
                // sums stay within the bound) and y = 0 and -1.31.
                for (float y = startPos.y; y <= curPos.y; y += 1.31f)
                {

                    // Each cell is cleared before placing, so the rectangle replaces whatever was
                    // there.
                    Destroy(new Vector2(x, y));
                    PlaceCubeNear(new Vector2(x, y), currentId);
                }
            }
        }
        else if (startPos.x <= curPos.x && startPos.y >= curPos.y)
        {
            //down_right
            for (float x = startPos.x; x <= curPos.x; x += 1.33f)
            {
                for (float y = startPos.y; y >= curPos.y; y -= 1.31f)
                {

                    Destroy(new Vector2(x, y));
                    PlaceCubeNear(new Vector2(x, y), currentId);
                }
            }
        }
        else if (startPos.x >= curPos.x && startPos.y >= curPos.y)
        {
            //down_left
            for (float x = startPos.x; x >= curPos.x; x -= 1.33f)
            {
                for (float y = startPos.y; y >= curPos.y; y -= 1.31f)
                {

                    Destroy(new Vector2(x, y));
                    PlaceCubeNear(new Vector2(x, y), currentId);
                }
            }
        }
        else if (startPos.x >= curPos.x && startPos.y <= curPos.y)
        {
            //up_left
            for (float x = startPos.x; x >= curPos.x; x -= 1.33f)
            {
                for (float y = startPos.y; y <= curPos.y; y += 1.31f)
                {

                    Destroy(new Vector2(x, y));
                    PlaceCubeNear(new Vector3(x, y), currentId);
                }
            }
        }


        // The entry is counted only after both loops, so the whole rectangle is undone together.
        eventCount++;
    }

    /// <summary>
    /// Uses the same drag and preview as Rectangle, but cells are only cleared. No undo entry is
    /// opened or counted.
    /// </summary>
    IEnumerator EraseRectangle()
    {
        RaycastHit2D hits = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        Vector3 startPos = grid.GetNearestPointOnGrid(hits.point);
        Vector3 curPos = startPos;

        while (eraserectangle)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                if (curPos.x != grid.GetNearestPointOnGrid(hit.point).x)
                    curPos.x = grid.GetNearestPointOnGrid(hit.point).x;
                if (curPos.y != grid.GetNearestPointOnGrid(hit.point).y)
                    curPos.y = grid.GetNearestPointOnGrid(hit.point).y;
            }
            rect = new Rect(WorldToGuiPoint(startPos), WorldToGuiPoint(-startPos) - WorldToGuiPoint(-curPos));
            yield return new WaitForFixedUpdate();
        }

        //Erase Rectangle
        if (startPos.x <= curPos.x && startPos.y <= curPos.y)
        {
            //up_right
            for (float x = startPos.x; x <= curPos.x; x += 1.33f)
            {
                for (float y = startPos.y; y <= curPos.y; y += 1.31f)
                {

                    Destroy(new Vector2(x, y));
                }
            }
        }
        else if (startPos.x <= curPos.x && startPos.y >= curPos.y)
        {
            //down_right
            for (float x = startPos.x; x <= curPos.x; x += 1.33f)
            {
                for (float y = startPos.y; y >= curPos.y; y -= 1.31f)
                {

                    Destroy(new Vector2(x, y));
                }
            }
        }
        else if (startPos.x >= curPos.x && startPos.y >= curPos.y)
        {
            //down_left
            for (float x = startPos.x; x >= curPos.x; x -= 1.33f)
            {
                for (float y = startPos.y; y >= curPos.y; y -= 1.31f)
                {

                    Destroy(new Vector2(x, y));
                }
            }
        }
        else if (startPos.x >= curPos.x && startPos.y <= curPos.y)
        {
            //up_left
            for (float x = startPos.x; x >=curPos.x; x-=1.33f)
            {
                for (float y = startPos.y; y <= curPos.y; y+=1.31f)
                {

                    Destroy(new Vector2(x, y));
                }
            }
        }
    }

    /// <summary>
    /// A ray with zero direction tests only the point itself. A layer 14 collider counts as empty,
    /// so fills spread over it.
    /// </summary>
    bool isset(Vector2 pos)
    {
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
        if (hit.collider != null && hit.collider.gameObject.layer != 14)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Removes the object at a world point unless it is on layer 14. Removing the spawn or finish
    /// also deletes its PlayerPrefs flag, which PlaceCubeNear and SavingSandboxLevel.Load set. The
    /// hit object is expected to carry an Id component.
    /// </summary>
    void Destroy(Vector2 pos)
    {
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
        if (hit.collider != null && hit.collider.gameObject.layer != 14)
        {
            if(hit.collider.GetComponent<Id>().id == 18)
            {
                PlayerPrefs.DeleteKey(SavingSandboxLevel.levelName + "spawner");
            }
            else if(hit.collider.GetComponent<Id>().id == 19)
            {
                PlayerPrefs.DeleteKey(SavingSandboxLevel.levelName + "finish");
            }
            // The argument is a GameObject, so this call goes to Object.Destroy, not to the
            // Vector2 overload.
            Destroy(hit.collider.gameObject);
        }
    }

    /// <summary>
    /// The preview is drawn only while a rectangle or erase-rectangle drag flag is set.
    /// </summary>
    void OnGUI()
    {
        if (rectangle || eraserectangle)
        {
            DrawRectangle(rect);
        }
    }

    /// <summary>
    /// Converts a world point to GUI pixels by flipping y, because screen space starts at the
    /// bottom and GUI space at the top. On a 1080 pixel tall screen, screen y 100 becomes 980.
    /// </summary>
    public Vector2 WorldToGuiPoint(Vector3 GOposition)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(GOposition);
        point.y = Screen.height - point.y;
        return point;
    }

    private void DrawRectangle(Rect position)
    {
        // OnGUI also runs for layout and input events; the GL quad is drawn only in the Repaint
        // pass.
        if (Event.current.type != EventType.Repaint) return;

        if (material == null)
        {
            Debug.LogError("You have forgot to set a material.");
            return;
        }

        material.SetPass(0);
        // The vertices are the four corners of position in order, in the same pixel coordinates as
        // the rect.
        GL.Begin(GL.QUADS);
        GL.Vertex3(position.x, position.y, 0);
        GL.Vertex3(position.x + position.width, position.y, 0);
        GL.Vertex3(position.x + position.width, position.y + position.height, 0);
        GL.Vertex3(position.x, position.y + position.height, 0);
        GL.End();
    }

    /// <summary>
    /// Snaps the point to the grid, shifts it by a per-id offset, keeps a single spawn and finish,
    /// then instantiates blocks[id] under Map and pushes it onto the current undo entry. Any
    /// exception in the try block, such as an id beyond blocks, is caught and logged.
    /// </summary>
    private void PlaceCubeNear(Vector3 clickPoint, int id)
    {
        var finalPosition = grid.GetNearestPointOnGrid(clickPoint);
        switch (id)
        {
            case 8:
                finalPosition.x -= 0.665f;
                break;
            case 9:
                finalPosition.x += 0.665f;
                break;
            case 10:
                finalPosition.x -= 0.14f;
                finalPosition.y += 3.58f;
                break;
            case 11:
                finalPosition.x -= 0.14f;
                finalPosition.y += 3.58f;
                break;
            case 12:
                finalPosition.x -= 0.14f;
                finalPosition.y += 3.58f;
                break;
            case 18: //Spawn
                // A new spawn first destroys the existing tagged one, so at most one remains;
                // finish below does the same.
                if (GameObject.FindGameObjectWithTag("spawn") != null)
                {
                    Destroy(GameObject.FindGameObjectWithTag("spawn"));
                }
                spawner = true;
                PlayerPrefs.SetString(SavingSandboxLevel.levelName + "spawner", "true");
                break;
            case 19: //Finish
                finalPosition.x -= 3.66f;
                finalPosition.y += 4.71f;
                if (GameObject.FindGameObjectWithTag("Finish") != null)
                {
                    Destroy(GameObject.FindGameObjectWithTag("Finish"));
                }
                finish = true;
                PlayerPrefs.SetString(SavingSandboxLevel.levelName + "finish", "true");
                break;
        }

        // Z is forced to 0 after the grid snap and the offsets.
        finalPosition.z = 0;
        try
        {
            var block = Instantiate(blocks[id]).transform;

            block.position = finalPosition;
            block.parent = map;
            // Requires events[eventCount] to exist, which CreateEvent ensures before each placing
            // action.
            events[eventCount].Push(block);
        }
        catch
        {
            Debug.LogError("An object in an array with such id does not exist");
        }
    }
}
