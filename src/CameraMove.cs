/*
 * Moves the camera object by joystick input each frame, then clamps it inside the SmoothCamera
 * bounds on the same object, using the main camera's orthographic size as a margin, and pins z to
 * -44.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

	public VirtualJoystick joystick;

	private Vector3 targetPos;
	private SmoothCamera cam;
	private Camera mainCam;

	private void Start(){
        cam = GetComponent<SmoothCamera> ();
        mainCam = Camera.main;
	}

    private void Update()
    {
        transform.Translate(new Vector2(joystick.Horizontal(),joystick.Vertical()));
        targetPos = transform.position;

		// Example: with size 10, bottom-left x 0 and top-right x 100, x is kept in [18, 98],
		// because the +8 shifts both ends the same way.
		targetPos = new Vector2(Mathf.Clamp(targetPos.x, cam.clampPositionBottomLeft.x + mainCam.orthographicSize + 8, cam.clampPositionTopRight.x - mainCam.orthographicSize + 8),
        Mathf.Clamp(targetPos.y, cam.clampPositionBottomLeft.y  + mainCam.orthographicSize + 8, cam.clampPositionTopRight.y - mainCam.orthographicSize + 8));
        targetPos.z = -44;
        transform.position = targetPos;
    }
}
