/*
 * Drives the title screen. Start copies the inspector pro flag into GlobalData for later screens
 * and labels and wires one button by that flag. StartGame goes to the stat screen when a class is
 * saved, or to character selection otherwise. After confirmation, clearing removes only the saved
 * class and plays the character display's alpha tween in reverse.
 */
using UnityEngine;

public class TitleScreenMgt : MonoBehaviour {

	[Header("Stage Reference")]
	public GameObject ConfirmationWindow;
	public bool isPro;
	public UIButton ButtonModify;
	public GameObject ShowChars;

	void Start () {
		ConfirmationWindow.SetActive (false);
		GlobalData.isPro = isPro;
		if(GlobalData.isPro){
			ButtonModify.GetComponentInChildren<UILabel> ().text = "Patreon Page";
			ButtonModify.onClick.Add (new EventDelegate (ClickGarveto));
		}else{
			ButtonModify.GetComponentInChildren<UILabel> ().text = "Get PRO!";
			ButtonModify.onClick.Add (new EventDelegate (ProLink));
		}
		if(PlayerPrefs.HasKey("Class")){
			ShowChars.SetActive(true);
		}
	}

	void Update () {
		// PlayBGM is requested every frame; Escape quits the application.
		Audio_Mgt.instance.PlayBGM ("Main Menu");
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	public void ProLink(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_PRO_APP_ID");
	}

	public void ClickGarveto(){
		Application.OpenURL ("https://www.patreon.com/examplecreator");
	}

	public void ClickRealSponsor(){
		Application.OpenURL ("http://www.publisher.example");
	}

	public void ClickBeltarix(){
		Application.OpenURL ("http://www.studio.example");
	}

	public void ClickAlvefen(){
		Application.OpenURL ("http://artist.example/");
	}

	public void StartGame(){
		if(PlayerPrefs.HasKey("Class")){
			Application.LoadLevel ("StatScreen");
		}else{
			Application.LoadLevel ("Characters");
		}
	}

	public void ClearData(){
		// Other PlayerPrefs keys, such as trophies and isBlind, survive a clear.
		PlayerPrefs.DeleteKey ("Class");
		ConfirmationWindow.SetActive (false);
		if(ShowChars.activeInHierarchy){
			ShowChars.GetComponent<TweenAlpha>().PlayReverse();
		}
	}

	public void HideCharas(){
		ShowChars.SetActive(false);
	}

	public void CancelClear(){
		ConfirmationWindow.SetActive (false);
	}

	public void ShowConfirmationWindow(){
		ConfirmationWindow.SetActive (true);
	}

}
