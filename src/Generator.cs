/*
 * Each time it is enabled, builds a jagged terrain line into this object's LineRenderer from index
 * 2 on, then calls Line.SetPoint. Each point steps right by ratio. Odd points add 1 to the running
 * x and y offsets and even points add random amounts. A plateau flag freezes the offsets and swaps
 * in a randomly scaled cosine. OnDisable clears the running state so each enable builds a fresh
 * line.
 */
using UnityEngine;

public class Generator : MonoBehaviour {
    public float hightScale = 5, widthScale = 1, detailScale = 1;
    public int lengthOfLineRenderer = 20;
    public Vector2 randomY;
    public Vector2 randomX;
	
	[Header("Plato")]
	public int size = 20;
	public Vector2 randomPlato = new Vector2(-1f, 1f);
	public int platoIndexOn = 20;
    public int platoIndexOff = 40;
	
	private float x;
	private float y;
	private float  i;
	private bool plateau;
	public float ratio = 1;

    void OnEnable () {
		GetComponent<LineRenderer>().positionCount = lengthOfLineRenderer; 
		
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        for (int k = 2; k < lengthOfLineRenderer; k++)
        {
            i += ratio;
            if (k % 2 != 0)
            {
                if (plateau == false)
                {
                    x += 1;
                    y += 1;
                }
                // The finished vector is divided by detailScale again, so x is divided twice.
                lineRenderer.SetPosition(k, new Vector2((i * widthScale + x) / detailScale, (Mathf.Cos(i) - y) * hightScale) / detailScale);
            }
            else
            {
				if(plateau == false) {
					x += Random.Range(randomX.x, randomX.y);
					y += Random.Range(randomY.x, randomY.y);
				}				
                lineRenderer.SetPosition(k, new Vector2((i * widthScale + x) / detailScale, (Mathf.Cos(i) - y) * hightScale) / detailScale);
            }
			
			if (k % platoIndexOn == 0)
            {
                plateau = true;
            }
            // Off is tested after on, so with 20 and 40 the flag is set for points 20 to 39,
            // cleared at 40, and set again at 60.
            if (k % platoIndexOff == 0)
            {
                plateau = false;
            }			
			if (plateau == true)
            {
				float j = Random.Range(randomPlato.x, randomPlato.y);
				lineRenderer.SetPosition(k, new Vector2((i * widthScale + x) / detailScale, (Mathf.Cos(i * j) - y) * hightScale) / detailScale);
            }	
        }
		GetComponent<Line>().SetPoint();
    }
	
	void OnDisable() {
		i = 0;
		x = 0;
		y = 0;
		plateau = false;
	}
}
