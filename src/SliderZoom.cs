/*
 * Maps the slider value to the main camera's orthographic size; for example, value 0.5 with
 * maxSize 30 gives 14.95 + 5 = 19.95.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderZoom : MonoBehaviour
{
    public Slider slider;
    public int maxSize = 30;
    private Camera mainCamera;

    void Start(){
        mainCamera = Camera.main;
        Sizing();
    }

    public void Sizing(){
        mainCamera.orthographicSize = (((slider.value * 100 * maxSize) -5)/100) + 5; 
    }
}
