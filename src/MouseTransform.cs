/*
 * Pans the main camera by dragging. The press records the world point under the pointer, and each
 * single-touch move places the camera so that point stays under the finger.
 */
using UnityEngine;

public class MouseTransform : MonoBehaviour
{
    private Vector3 Res;
    private Vector3 Origin;
    private Vector3 PointerOffset;
    private bool Drag = false;
    Camera mainCam;
    Vector3 targetPos;
    SmoothCamera cam;
    Vector2 startPos;
    void Start()
    {
        Res = Camera.main.transform.position;
        mainCam = Camera.main;
        cam = mainCam.GetComponent<SmoothCamera>();
    }
    void OnEnable()
    {
        // Starts the zoom animation to size 14 on the SmoothCamera. The next drag stops it.
        Camera.main.GetComponent<SmoothCamera>().StartCoroutine(Camera.main.GetComponent<SmoothCamera>().Animation(14));
    }
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Origin minus this offset is the camera position that keeps the grabbed point under
            // the pointer.
            PointerOffset = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;
            if (Drag == false)
            {
                startPos = mainCam.transform.position;
                SmoothCamera.search = true;
                CameraHandler.maxSize = 28;
                Drag = true;
                Origin = mainCam.ScreenToWorldPoint(Input.mousePosition);
                cam.StopAllCoroutines();
            }
        }
        else Drag = false;

        if (Drag == true)
        {
            // Only one touch in the Moved phase pans the camera. A mouse press alone starts a drag
            // but does not move the camera.
            if (Input.touchCount == 1)
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (!Massive.isPause)
                {
                    targetPos = (Origin - PointerOffset);
                    // Each bound is inset by orthographicSize and shifted by 8. For example, x
                    // bounds of 0 and 100 with size 5 give an x range of 13 to 103.
                    targetPos = new Vector3(Mathf.Clamp(targetPos.x, cam.clampPositionBottomLeft.x + mainCam.orthographicSize + 8, cam.clampPositionTopRight.x - mainCam.orthographicSize + 8), Mathf.Clamp(targetPos.y, cam.clampPositionBottomLeft.y + mainCam.orthographicSize + 8, cam.clampPositionTopRight.y - mainCam.orthographicSize + 8), targetPos.z);
                    mainCam.transform.position = targetPos;
                }
            }
        }
    }
}
