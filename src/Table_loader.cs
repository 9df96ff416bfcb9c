/*
 * Sits on one row of the sandbox level list and acts on the level that row shows. It can load that
 * level into the day or night sandbox scene, delete its file and camera keys, or publish it
 * online. The key "id]name" is built from the row's id child and label text. It names the level's
 * files in persistentDataPath and prefixes its PlayerPrefs keys. Publishing is a coroutine that
 * checks the connection, the ten-level limit and registration in that order before uploading
 * through the uploadLevel component found in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
public class Table_loader : MonoBehaviour {

	private uploadLevel uploader;
	/// <summary>
	/// Static, and read from PlayerPrefs on every Awake; it is 0 when the key has never been saved.
	/// </summary>
	public static int publishCount = 0;
	private ErrorCatcher showError;
	private reg reg;
	void Awake()
	{
		uploader = GameObject.Find("Uploader").GetComponent<uploadLevel>();
		showError = GameObject.Find ("Error_manager").GetComponent<ErrorCatcher> ();
		publishCount = PlayerPrefs.GetInt ("publishCount");
	}

	/// <summary>
	/// With no "login" key saved, this opens the registration panel, shows a sign-up notice and
	/// returns false.
	/// </summary>
	bool isLogin()
	{

		if (!PlayerPrefs.HasKey ("login")) {
			reg = GameObject.Find ("Canvas").transform.Find ("Sandbox").Find ("Reg").GetComponent<reg>();
			reg.GetComponent<enablingSizeAnim> ().Enable ();
			Notifications.instance.ShowNotification ("Please register in the game.", "Sign up");
			return false;
		} else return true;

	}

	public void Load()
	{
		effectPlay.instance.Play ();
		string levelName = transform.Find ("label").Find ("Text").GetComponent<Text> ().text;
		int id = transform.Find ("id").GetComponent<Id>().id;
		int type = transform.Find ("type").GetComponent<Id>().id;
		// An id of 7 and the label "Bridge" give "7]Bridge", which the sandbox scene reads to find
		// the files.
		SavingSandboxLevel.levelName = id + "]" + levelName;
		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive(true);
		// Type 0 loads the day sandbox and type 1 the night one. Any other value loads no scene
		// and leaves the loading screen shown.
		switch(type)
		{
		case 0:
			SceneManager.LoadScene ("Sandbox");
			break;
		case 1:
			SceneManager.LoadScene ("SandboxNight");
			break;
		}
	}

	public void DestroyLevel()
	{
		effectPlay.instance.Play ();
		string levelName = transform.Find ("label").Find ("Text").GetComponent<Text> ().text;
		int id = transform.Find ("id").GetComponent<Id>().id;

		// For "7]Bridge" this is persistentDataPath + "/7]Bridge.level".
		if (File.Exists (Application.persistentDataPath + "/" + id + "]" + levelName + ".level")) // если существует уровень с таким идентификатором
		{
			File.Delete (Application.persistentDataPath + "/" + id + "]" + levelName + ".level"); // удаляем его нахуй
		}
		// Only camerax is tested; cameray is removed together with it.
		if (PlayerPrefs.HasKey (id + "]" + levelName + "camerax")) { // если существует запись о позиции камеры
			PlayerPrefs.DeleteKey (id + "]" + levelName + "camerax"); // и удаляем её нахуй
			PlayerPrefs.DeleteKey (id + "]" + levelName + "cameray"); // и удаляем её нахуй
		}
		// The object four levels up must carry CreateLevel. Its Saver refreshes the stored level
		// list.
		transform.parent.parent.parent.parent.GetComponent<CreateLevel> ().Saver (); // вызываем обновление списка уровней
		// Sets the container's width to 0 and cuts its height by 120, which takes one row's space
		// out of the list.
		transform.parent.GetComponent<RectTransform> ().sizeDelta =  new Vector2 (0, transform.parent.GetComponent<RectTransform> ().sizeDelta.y - 120); // уменьшаем размер родительского элемента на 120
		// Removes the keys "levelload0" up to levelCount - 1.
		for (int i = 0; i < CreateLevel.levelCount; i++) // для всех созданных уровней
		{
			PlayerPrefs.DeleteKey ("levelload" + i);
		}
		Destroy (gameObject); // и наконец уничтожаем элемент нахуй
	}

	public void Publish()
	{
		StartCoroutine (PublishLevel ());
	}
	public IEnumerator PublishLevel()
	{
		effectPlay.instance.Play ();
		transform.Find ("loading").gameObject.SetActive(true);
		// Keeps the loading marker on screen for at least half a second before any check can hide
		// it.
		yield return new WaitForSeconds (0.5f);
		if (!tryConnection.isInternet()) // если нет подключения к интернету
		{
			showError.Error ("Please, check your internet connection."); // выводим ошибку
			transform.Find ("loading").gameObject.SetActive(false); // и выключаем надпись о загрузке
			yield break; // возвращаемся
		}
		// The limit is checked against the count loaded from PlayerPrefs.
		if (publishCount >= 10) // если количество опубликованных уровней достигло 10
		{
			transform.Find ("loading").gameObject.SetActive(false); //  выключаем надпись о загрузке
			showError.Error ("You can publish no more than 10 levels."); // выводим сообщение об ошибке
			yield break; // возвращаемся
		}
		if (!isLogin ()) {
			transform.Find ("loading").gameObject.SetActive(false);
			yield break;
		}
		string levelName = transform.Find ("label").Find ("Text").GetComponent<Text> ().text; // получаем имя уровня
		int id = transform.Find ("id").GetComponent<Id>().id; // получаем айдишник
		GameObject pOk = transform.Find ("upok").gameObject; // выбираем признак успешной публикации
		// A level can be published only if both its spawner key and its finish key exist.
		if(PlayerPrefs.HasKey(id + "]" + levelName + "spawner") && PlayerPrefs.HasKey(id+"]"+levelName+"finish")) // если был установлен спавнер и финиш
		{
			if (File.Exists (Application.persistentDataPath + "/" + id + "]" + levelName + ".level")) // и сам уровень, оформленный как формат файла .level, существует
			{
				// The upload result is converted to an integer and stored as the level's online
				// id.
				int netid = Convert.ToInt32(uploader.Upload (id+"]"+levelName+".level", PlayerPrefs.GetString("login"))); // Загружаем уровень и получаем главный идентификатор уровня
				print (netid);
				transform.Find ("netid").GetComponent<Id>().id = netid; // запоминаем этот идентификатор
			}
			if(File.Exists(Application.persistentDataPath+"/"+id+"]"+levelName+".miss")) // если файл со списком заданий существует
			{
				uploader.Upload (id+"]"+levelName+".miss", PlayerPrefs.GetString("login")); // Загружаем запись, где сохранены задания
			}
			if (File.Exists (Application.persistentDataPath + "/" + id + "]" + levelName + ".blocks")) // если файл со списком строительных блоков тоже существует
			{
				uploader.Upload (id + "]" + levelName + ".blocks", PlayerPrefs.GetString("login")); // Загружаем строительные блоки
			}
			// This success state follows whenever both keys exist, whichever of the three files
			// were found.
			transform.Find ("loading").gameObject.SetActive(false); // выключаем значок загрузки
			pOk.SetActive (true); // включаем признак успешной публикации
			transform.Find ("upload").gameObject.SetActive (false); // отключаем кнопку загрузки
			CreateLevel.instance.SaveLevels (); // сохрняем уровни
			Notifications.instance.ShowNotification ("Level successfully published.", "Success.");
		} else { // иначе 
			transform.Find ("loading").gameObject.SetActive(false); // останавливаем надпись о загрузке
			showError.Error ("You can not publish a level without spawn or finish."); // сообщаем об ошибке
			print ("Error. Spawner or finish is not exists.");
		}
	}



}
