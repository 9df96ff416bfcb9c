/*
 * Zooms the main orthographic camera from the mouse wheel or a two-finger pinch, but only while
 * Massive.isPlaying or SmoothCamera.search is set and Massive.isPause is clear. Each zoom first
 * stops any coroutine on the camera's SmoothCamera. It then sets orthographicSize within 8 to
 * maxSize and clamps the camera position inside SmoothCamera's clamp corners, shrunk by the new
 * size plus 8. A pinch also turns off the camera's MouseTransform, which is turned back on only on
 * later frames while SmoothCamera.search holds.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour {
	public float speed = 4f;
	/// <summary>
	/// Both touches must move faster than this, in pixels per second, for a pinch to count.
	/// </summary>
	public float minPinchSpeed = 5.0F;
	/// <summary>
	/// Added to the change in finger distance before it is compared with 1; with 5, the fingers
	/// must close by 4 pixels or more in the frame to zoom out.
	/// </summary>
	public float varianceInDistances = 5.0F;
	private float touchDelta = 0.0F;
	private float speedTouch0 = 0.0F;
	private float speedTouch1 = 0.0F;
	private Vector2 prevDist = new Vector2(0,0);
	private Vector2 curDist = new Vector2(0,0);
	
	private Camera selectedCamera;		
	/// <summary>
	/// Upper zoom limit, static so every instance and other scripts share one value.
	/// </summary>
	public static float maxSize = 23;
	private SmoothCamera cam = null;
	private Vector3 targetPos;
	
	private void Start () {		
		selectedCamera = Camera.main;
		cam = selectedCamera.GetComponent<SmoothCamera>();
	}
	
	private void Update () {	
		if(Massive.isPlaying || SmoothCamera.search) {
			if(!Massive.isPause) {
				if(Input.GetAxis("Mouse ScrollWheel") < 0) {
					cam.StopAllCoroutines();
					selectedCamera.orthographicSize += 1;
					selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize, 8, maxSize);
					// The allowed x runs from the left bound plus size plus 8 to the right bound
					// minus size plus 8; e.g. a left bound of 0 and size 10 give a minimum x of
					// 18, and y is bounded the same way.
					targetPos = new Vector3(Mathf.Clamp(selectedCamera.transform.position.x, cam.clampPositionBottomLeft.x + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.x - selectedCamera.orthographicSize + 8), 
					Mathf.Clamp(selectedCamera.transform.position.y, cam.clampPositionBottomLeft.y + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.y - selectedCamera.orthographicSize + 8), 
					selectedCamera.transform.position.z);
					selectedCamera.transform.position = targetPos;
				}

				else if(Input.GetAxis("Mouse ScrollWheel") > 0) {
					cam.StopAllCoroutines();
					selectedCamera.orthographicSize -= 1;	
					selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize, 8, maxSize);
					targetPos = new Vector3(Mathf.Clamp(selectedCamera.transform.position.x, cam.clampPositionBottomLeft.x + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.x - selectedCamera.orthographicSize + 8), 
					Mathf.Clamp(selectedCamera.transform.position.y, cam.clampPositionBottomLeft.y + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.y - selectedCamera.orthographicSize + 8), 
					selectedCamera.transform.position.z);
					selectedCamera.transform.position = targetPos;
				}
				
				// A pinch is evaluated on every frame in which both touches move.
				if (Input.touchCount == 2 && Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved) {
					selectedCamera.GetComponent<MouseTransform>().enabled = false;
					cam.StopAllCoroutines();	
								
					curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
					// Where the two touches were one frame earlier, found by subtracting each
					// touch's deltaPosition.
					prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));
					touchDelta = curDist.magnitude - prevDist.magnitude;
					// Movement this frame divided by the touch's deltaTime gives pixels per
					// second.
					speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
					speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
								
					// Fingers drawing together zoom out by speed; e.g. touchDelta -6 with variance
					// 5 gives -1, which is at most 1, so the size grows by 4.
					if((touchDelta + varianceInDistances <= 1) && (speedTouch0 > minPinchSpeed) && (speedTouch1 > minPinchSpeed)) {
						selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize + 1 * speed, 8, maxSize);
					}
					if((touchDelta + varianceInDistances > 1) && (speedTouch0 > minPinchSpeed) && (speedTouch1 > minPinchSpeed)) {
						selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize - 1 * speed, 8, maxSize);
					}
					targetPos = new Vector3(Mathf.Clamp(selectedCamera.transform.position.x, cam.clampPositionBottomLeft.x + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.x - selectedCamera.orthographicSize + 8), 
					Mathf.Clamp(selectedCamera.transform.position.y, cam.clampPositionBottomLeft.y + selectedCamera.orthographicSize + 8, cam.clampPositionTopRight.y - selectedCamera.orthographicSize + 8), 
					selectedCamera.transform.position.z);
					selectedCamera.transform.position = targetPos;
					
					
				} else if (SmoothCamera.search) {
					// MouseTransform is only restored in search mode; during play it stays as the
					// last pinch left it.
					selectedCamera.GetComponent<MouseTransform>().enabled = true;
				}			
			}
		}
		
	}
}
