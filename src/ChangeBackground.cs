/*
 * Each frame, scales a background object to fill the main orthographic camera's view and scrolls
 * its material texture by the camera's summed velocity.
 */
using UnityEngine;

public class ChangeBackground : MonoBehaviour
{
	public GameObject background;
	public Material material;
	private Material mat;
	private float xPos;
	private float yPos;
	private Camera cam;
	private float verticalSize;
	private float horizontalSize;
	public Vector2 size;
	public static float ratio;
	public int del = 100;

	void Awake ()
	{
		cam = Camera.main;
		// The ratio is static, so all instances share it; for example, 1920x1080 gives about 1.78.
		ratio = (float)Screen.width / Screen.height;
		print ("Screen ratio:" + ratio);
	}

	public void ResetBackground ()
	{
		xPos = 0f;
		yPos = 0f;
		material.SetTextureOffset ("_MainTex", new Vector2 (0f, 0f));
	}

	public void OnApplicationQuit ()
	{
		ResetBackground ();
	}

	void Update ()
	{
		verticalSize = cam.orthographicSize * 2f;
		horizontalSize = verticalSize * ratio;

		if (ratio > 1.6f)
		{
			background.transform.localScale = new Vector2 (horizontalSize, verticalSize);
		} else
		{
		background.transform.localScale = new Vector2 (horizontalSize * ratio, verticalSize);
		}
		// Above a ratio of 2 this replaces the scale set above, making the height 1.2 times the
		// view.
		if (ratio > 2f) {
			background.transform.localScale = new Vector2 (horizontalSize, verticalSize*1.2f);
		}
		xPos += cam.velocity.x;
		yPos += cam.velocity.y;

		// A larger del slows scrolling; xPos 250 with del 100 gives offset 2.5.
		material.SetTextureOffset ("_MainTex", new Vector2 (xPos / del, yPos / del));
	}
}
