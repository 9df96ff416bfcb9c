/*
 * Slides a group of cloud transforms between where they sit when the scene starts and a set of
 * target positions, so a themed background can move in or out. Start copies each cloud's position
 * into startPos. ShowBackground and CloseBackground each stop any running move and then run the
 * same easing coroutine, aimed at targetPos or at startPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CloudAnimation : MonoBehaviour {

    /// <summary>
    /// The loop in Creating reads indices 0 through 24, so this array needs at least 25 entries,
    /// and startPos and targetPos need at least as many as clouds.
    /// </summary>
    public Transform[] clouds;
    public Vector3[] targetPos;
    public Vector3[] startPos;

    void Start ()
    {
        for (int i = 0; i < clouds.Length; i++)
        {
            // Entries are written into startPos but never allocated here, so its Inspector size
            // must already match clouds.
            startPos[i] = clouds[i].position; 
        }
    }


    public void ShowBackground()
    {
        // Stopping first means only one move runs at a time, so a close can never fight a show
        // over the same positions.
        StopAllCoroutines();
        StartCoroutine(Creating(targetPos));
    }

    public void CloseBackground()
    {
        StopAllCoroutines();
        StartCoroutine(Creating(startPos));       
    }



    public IEnumerator Creating(Vector3[] target)
    {

        // Unity's Vector3 != allows a small tolerance, so the loop can end even though Lerp never
        // lands exactly. Clouds past index 24 are moved but never tested.
        while (clouds[0].position != target[0] ||
            clouds[1].position != target[1]
            || clouds[2].position != target[2]
            || clouds[3].position != target[3]
            || clouds[4].position != target[4]
            || clouds[5].position != target[5]
            || clouds[6].position != target[6]
            || clouds[7].position != target[7]
            || clouds[8].position != target[8]
            || clouds[9].position != target[9]
            || clouds[10].position != target[10]
            || clouds[11].position != target[11]
            || clouds[12].position != target[12]
            || clouds[13].position != target[13]
            || clouds[14].position != target[14]
            || clouds[15].position != target[15]
            || clouds[16].position != target[16]
            || clouds[17].position != target[17]
            || clouds[18].position != target[18]
            || clouds[19].position != target[19]
            || clouds[20].position != target[20]
            || clouds[21].position != target[21]
            || clouds[22].position != target[22]
            || clouds[23].position != target[23]
            || clouds[24].position != target[24]
            )
        {
            for (int i = 0; i < clouds.Length; i++)
            {
                // Each step covers 5% of the remaining distance. A cloud 100 units away is at 95
                // after one step and about 90.25 after two.
                clouds[i].position = Vector3.Lerp(clouds[i].position, target[i], 0.05f);
            }
            yield return new WaitForSeconds(0.01f);
        }

    }
}
