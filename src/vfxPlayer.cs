/*
 * Plays short tick sounds for any script through the static instance. Each Play method swaps the
 * clip on one shared AudioSource, which cuts off any tick still playing.
 */
using UnityEngine;

public class vfxPlayer : MonoBehaviour {
	public static vfxPlayer instance;
	private AudioSource audioSourceVfx;
	public AudioClip tick;
	public AudioClip woodTick;
	void Awake () {
		instance = this;	// сохраняем ссылку на экземпляр
		audioSourceVfx = gameObject.AddComponent<AudioSource> (); // добавляем новый AudioSource
	}

	public void PlayTick()
	{
		audioSourceVfx.clip = tick; // устанавливаем клип
		audioSourceVfx.Play(); // и запускаем его
	}

	public void PlayWoodTick()
	{
		audioSourceVfx.clip = woodTick; // устанавливаем клип
		audioSourceVfx.Play(); // запускаем
	}
}
