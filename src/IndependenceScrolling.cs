/*
 * Spawns one panel per prefab in a horizontal row inside a ScrollRect's content and snaps the
 * content to the nearest panel. Spawn places each panel to the right of the previous one and
 * stores its negated position in pansPos as a snap target. FixedUpdate uses pansPos to pick the
 * nearest panel, scale every panel by distance and glide the content to the chosen panel, except
 * while Scrolling has flagged a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IndependenceScrolling : MonoBehaviour
{
    [Range(1, 50), Header("Controllers")]
    private int panCount;
    public int panOffset;
    [Range(0f, 20f)]
    public float snapSpeed;
    [Range(0f, 10f)]
    public float scaleOffset;
    [Range(1, 20)]
    public float scaleSpeed;

    [Header("Other Objects")]
    public GameObject[] panPrefab;
    public ScrollRect scrollRect;
    public GameObject[] instPans;

    private Vector2[] pansPos;
    private Vector2[] pansScale;

    private RectTransform contentRect;
    private Vector2 contentVector;

    public int selectedPanID;
    private bool isScrolling;

    private int k;

    private void Start()
    {
        selectedPanID = 5;
        panCount = panPrefab.Length;
        contentRect = GetComponent<RectTransform>();
        instPans = new GameObject[panCount];
        pansPos = new Vector2[panCount];
        pansScale = new Vector2[panCount];
        for (int i = 0; i < panPrefab.Length; i++)
        {
            Spawn(panPrefab[i]);
        }
    }

    private void Spawn(GameObject gameObject)
    {
        //Instance the GameObject and makes the parent Content
        instPans[k] = Instantiate(gameObject, transform, false);
        // For the first panel, k - 1 is -1 and the access throws, so that panel keeps its spawned
        // position and pansPos[0] stays zero. Each later panel sits one prefab width plus
        // panOffset to the right of the previous one: a width of 300 and an offset of 50 give a
        // step of 350.
        try
        {
            instPans[k].transform.localPosition = new Vector2(instPans[k - 1].transform.localPosition.x + gameObject.GetComponent<RectTransform>().sizeDelta.x + panOffset, instPans[k].transform.localPosition.y);
            pansPos[k] = -instPans[k].transform.localPosition;
        }
        catch
        {
            k++;
            return;
        }
        k++;
    }

    private void FixedUpdate()
    {
        if ((contentRect.anchoredPosition.x >= pansPos[0].x && !isScrolling) ||
            contentRect.anchoredPosition.x <= pansPos[pansPos.Length - 1].x && !isScrolling)
        {
            scrollRect.inertia = false;
        }
        float nearestPos = float.MaxValue;

        for (int i = 0; i < panCount; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - pansPos[i].x);
            if (distance < nearestPos)
            {
                nearestPos = distance;
                selectedPanID = i;
            }

            // The target scale is scaleOffset * panOffset / distance, clamped to 0.5–1, plus 0.3.
            // With panOffset 50 and scaleOffset 1, a distance of 100 gives 0.8, and a distance of
            // 25 gives 2, which clamps to 1 and becomes 1.3.
            float scale = Mathf.Clamp(1 / (distance / panOffset) * scaleOffset, 0.5f, 1f);
            pansScale[i].x = Mathf.SmoothStep(instPans[i].transform.localScale.x, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
            pansScale[i].y = Mathf.SmoothStep(instPans[i].transform.localScale.y, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
            instPans[i].transform.localScale = pansScale[i];
        }

        float scrollVelocity = Mathf.Abs(scrollRect.velocity.x);

        // Below 400 units/s with no drag, inertia is cut and the content snaps; faster motion
        // coasts without snapping.
        if (scrollVelocity < 400 && !isScrolling) scrollRect.inertia = false;
        if (isScrolling || scrollVelocity > 400) return;
        // A snapSpeed of 10 at a 0.02 s step gives t = 0.2, which SmoothStep eases to 0.104 of the
        // remaining gap per step. contentVector.y is never set, so the content's y becomes 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, pansPos[selectedPanID].x, snapSpeed * Time.fixedDeltaTime);
        contentRect.anchoredPosition = contentVector;
    }

    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;
        if (scroll) scrollRect.inertia = true;
    }
}
