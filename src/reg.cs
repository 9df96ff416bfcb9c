/*
 * Registers a login name with the server and keeps it in PlayerPrefs. Start greets a stored login,
 * and Registration ignores empty input. Reg posts the name and treats the reply "false" as a taken
 * name and any other reply as success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class reg : MonoBehaviour {

	public InputField logintype;
	private ErrorCatcher showError;

	public Text loginHi;
	public static string login;

	void Start(){
		// Requires an object named Error_manager with an ErrorCatcher in the scene.
		showError = GameObject.Find ("Error_manager").GetComponent<ErrorCatcher> ();
		if (PlayerPrefs.HasKey ("login")) {
			login = PlayerPrefs.GetString ("login");
			loginHi.gameObject.SetActive (true);
			loginHi.text = "Hi, " + login + "!";
		}
	}

    public void Registration()
    {
		if (logintype.text.Length > 0) {
			Reg(logintype.text);
		}else {
			return;
		}
    }

	void Reg(string log){
		if (!tryConnection.isInternet ()) {
			showError.Error ("Please, check your internet connection.");
			return;
		}
		var formValues = new System.Collections.Specialized.NameValueCollection();
		formValues.Add("login", log);

		using var Client = new System.Net.WebClient();
		string result;
		try {
			// The post blocks until the server answers, and any exception is reported as a
			// connection problem.
			result = System.Text.Encoding.UTF8.GetString (Client.UploadValues("http://levels.example/reg.php", "POST", formValues));
		} catch {
			showError.Error ("Please, check your internet connection.");
			return;
		}

		if (result == "false") {
			showError.Error ("This login is already used. Please enter a different login.");
			print ("This login is already used. Please enter a different login.");
		}else {
			// The login is saved locally only after the server accepts it, and then the panel
			// exits.
			login = log;
			loginHi.gameObject.SetActive (true);
			loginHi.text = "Hi, " + login + "!";
			PlayerPrefs.SetString ("login", login);
			GetComponent<enablingSizeAnim>().Exit();
			Notifications.instance.ShowNotification ("You have successfully registered.", "Success");
		}
	}
}
