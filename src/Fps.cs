/*
 * Optionally caps the frame rate at targetFrame in Awake, before Start records the real-time
 * baseline and resets the frame counter. Update counts frames and, every updateInterval seconds of
 * real time, computes fps and shows it in text when showFps is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour {
	private float lastInterval; //последнее значение интервала
	private int frames = 0; //кол-во пройденных кадров
	private float fps; //значение FPS
		
	public float updateInterval = 0.5f; //интервал обновления значения FPS
	public int targetFrame = 60;
	public Text text;
	public bool targetFrameOn;
	public bool showFps;
	
	
	private void Awake() {
		
		if(targetFrameOn) {
			// Application.targetFrameRate applies to the whole application, not just this object.
			Application.targetFrameRate = targetFrame;
		}
	}
	
	void Start () {
		lastInterval = Time.realtimeSinceStartup; //устанавливаем вретменной интервал при старте игры
		frames = 0; //устанавливаем кол-во пройденных кадров при старте игры
	}

	void Update () {
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		if(timeNow > lastInterval + updateInterval) {
			fps = frames / (timeNow - lastInterval);
			frames = 0;
			lastInterval = timeNow;
			if(showFps) {
				text.text = fps.ToString("f2");
			}
		}
	}
}
