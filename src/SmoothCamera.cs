/*
 * Drives the main camera in a level. At start it jumps to the finish, zooms out, pans back to the
 * default camera point and zooms in again. After that it follows the target every physics step,
 * optionally clamped to a rectangle. Three coroutines run together for this intro, and the lookup
 * flag keeps FixedUpdate from following until AnimationDown clears it and shows the panel again.
 */
using UnityEngine;

public class SmoothCamera : MonoBehaviour
{
    /// <summary>
    /// When set, Start skips all setup and the intro, and mainCam is left unassigned.
    /// </summary>
    public bool isSandbox;
    public float interpVelocity;

    public float minDistance;
    public float followDistance;

    public GameObject target;
    public Vector3 offset;
    /// <summary>
    /// Multiplier on the distance to the target that sets each follow step.
    /// </summary>
    public int sens;
    
    public static Vector3 targetPos; 
    private Camera mainCam;

    [Header("Clamp")]
    public Vector2 clampPositionTopRight;
    public Vector2 clampPositionBottomLeft;
    public bool clamp = false;
    public static bool search = false;

    /// <summary>
    /// True during the intro; FixedUpdate does not follow while it is set.
    /// </summary>
    private bool lookup = true;
    private float verticalSize;
    private float horizontalSize;
    private Transform finish;
    private Transform defaultPos;
    public static float ratio;
    private GameObject panel;
    
	private void Start(){
        if(isSandbox == false){
            panel = GameObject.Find("Canvas").transform.Find("Panel").gameObject;
            // mainCam must be assigned before CloseSearch below, which writes its size.
            mainCam = Camera.main;
            ratio = (float)Screen.width / Screen.height;

            // Screens wider than 2:1, such as 2340 by 1080 at about 2.17, raise the default camera
            // point by 0.31 units and scale the LevelCleared and Missions panels to 0.9.
            if(ratio > 2.0f){
                Transform defaultPoint = GameObject.Find("defaultCameraPosition").transform;
                defaultPoint.position = new Vector3(defaultPoint.position.x, defaultPoint.position.y + 0.31f, defaultPoint.position.z); 

                Transform canv = GameObject.Find("Canvas").transform;
                canv.Find("LevelCleared").GetComponent<enablingSizeAnim>().toScale = new Vector2(0.9f, 0.9f);
                canv.Find("Missions").GetComponent<enablingSizeAnim>().toScale = new Vector2(0.9f, 0.9f);
            }

            // Sets maximum zoom 23 and size 5; LookUp then overrides the size with 18.
            CloseSearch();
            
            // GameObject.Find returns null when no object is named finish, so reading transform
            // throws and the tag lookup is used instead.
            try{
                finish = GameObject.Find("finish").transform;
            }
            catch{
                finish = GameObject.FindGameObjectWithTag("Finish").transform;
            }

            defaultPos = GameObject.Find("defaultCameraPosition").transform;
            LookUp();
        }
	}

    /// <summary>
    /// The intro starts from the finish at size 18. Animation grows the size toward 30, LookLevel
    /// pans back after 1.5 seconds, and AnimationDown shrinks the size to 5 after 2 seconds.
    /// </summary>
    private void LookUp(){
        lookup = true;
        panel.SetActive(false);
        mainCam.transform.position = finish.position;
        mainCam.orthographicSize = 18f;
        StartCoroutine(Animation(30));
        StartCoroutine("LookLevel");
        StartCoroutine(AnimationDown(5));
    }

	private void FixedUpdate(){
        if(target && !search && !Finish.finished && !lookup){
            Vector3 posNoZ = transform.position;
            posNoZ.z = target.transform.position.z;
    
            Vector3 targetDirection = (target.transform.position - posNoZ);
    
            // The step is distance times sens times the fixed step: distance 2, sens 3 and 0.02
            // seconds give 0.12 units toward the target. The Lerp then moves a quarter of the way
            // to that point plus offset.
            interpVelocity = targetDirection.magnitude * sens ;
    
            targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime); 
                if (clamp)
                {
                    // Each axis is limited to the rectangle shrunk by the camera size and shifted
                    // by 8: with bottom-left x 0, top-right x 50 and size 5, x stays between 13
                    // and 53.
                    targetPos = new Vector3(Mathf.Clamp(targetPos.x, clampPositionBottomLeft.x + mainCam.orthographicSize + 8f, clampPositionTopRight.x - mainCam.orthographicSize + 8f),
                        Mathf.Clamp(targetPos.y, clampPositionBottomLeft.y + mainCam.orthographicSize + 8f, clampPositionTopRight.y - mainCam.orthographicSize + 8f),
                        targetPos.z);
                }
            transform.position = Vector3.Lerp( transform.position, targetPos + offset, 0.25f);
        }
	}

	public void CloseSearch(){
		// This also halts any intro coroutine on this component.
		StopAllCoroutines();
        search = false;
        CameraHandler.maxSize = 23f;
        mainCam.orthographicSize = 5f;
	}

	private System.Collections.IEnumerator LookLevel(){
		// The position is clamped against the current size before the pan and after every Lerp
		// step, with z held at -10.
		mainCam.transform.position = new Vector3(Mathf.Clamp(mainCam.transform.position.x, clampPositionBottomLeft.x + mainCam.orthographicSize + 8f, clampPositionTopRight.x - mainCam.orthographicSize + 8f),
        Mathf.Clamp(mainCam.transform.position.y, clampPositionBottomLeft.y + mainCam.orthographicSize + 8f, clampPositionTopRight.y - mainCam.orthographicSize + 8f), -10);

		yield return new WaitForSeconds(1.5f);
		// Each step covers 5 percent of the remaining distance every 0.015 seconds. Unity's vector
		// equality is approximate, so the loop can end once the camera is very close, and it also
		// stops as soon as Massive.isPlaying is true.
		while (mainCam.transform.position != defaultPos.position){
            mainCam.transform.position = Vector3.Lerp(mainCam.transform.position, defaultPos.position, 0.05f);
            mainCam.transform.position = new Vector3(Mathf.Clamp(mainCam.transform.position.x, clampPositionBottomLeft.x + mainCam.orthographicSize + 8f, clampPositionTopRight.x - mainCam.orthographicSize + 8f),
            Mathf.Clamp(mainCam.transform.position.y, clampPositionBottomLeft.y + mainCam.orthographicSize + 8f, clampPositionTopRight.y - mainCam.orthographicSize + 8f), -10);
            if(Massive.isPlaying){
                yield break;
            }
        	yield return new WaitForSeconds(0.015f);
        }
	}

	public System.Collections.IEnumerator Animation(int size){
		// Grows the size in steps of 0.15, one per frame; going from 18 to 30 takes 80 frames.
		for (float i = mainCam.orthographicSize; i <= size; i += 0.15f) {
            mainCam.orthographicSize = i;
            // During the intro the position is re-clamped as the view widens.
            if(lookup)
            {
                mainCam.transform.position = new Vector3(Mathf.Clamp(mainCam.transform.position.x, clampPositionBottomLeft.x + mainCam.orthographicSize + 8f, clampPositionTopRight.x - mainCam.orthographicSize + 8f),
                Mathf.Clamp(mainCam.transform.position.y, clampPositionBottomLeft.y + mainCam.orthographicSize + 8f, clampPositionTopRight.y - mainCam.orthographicSize + 8f), -10);
            }
			yield return new WaitForEndOfFrame();
		}
	}

	public System.Collections.IEnumerator AnimationDown(int size){
		yield return new WaitForSeconds(2);
		// Shrinks from whatever size the camera has after two seconds, in steps of 0.2, then ends
		// the intro by clearing lookup and showing the panel.
		for (float i = mainCam.orthographicSize; i >= size; i -= 0.2f) {
            mainCam.orthographicSize = i;
			yield return new WaitForEndOfFrame();
		}
        StopCoroutine("LookLevel");
        lookup = false;
        panel.SetActive(true);
	}
}
