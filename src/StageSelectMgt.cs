/*
 * Drives the stage-select screen. It makes sure the audio manager exists, enables the stage
 * buttons (stage2 always, stages 3 to 5 only for pro) and plays the menu music. Selecting a stage
 * stores its name, maps it to SelectedLevel, fades the music and loads that scene; Escape loads
 * StatScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelectMgt : MonoBehaviour {
	public UIButton stage5;
	public UIButton stage4;
	public UIButton stage3;
	public UIButton stage2;
	public UIButton stage1;
	public GameObject Loaden;
	
	void Awake() {
		// The prefab is loaded in Awake so that Start's PlayBGM call finds an instance; Audio_Mgt
		// then keeps itself alive across scenes.
		if(Audio_Mgt.instance == null){
			GameObject Temp = Instantiate(Resources.Load<GameObject>("Audio_Mgt"));
			Temp.name = "Audio_Mgt";
		}
	}
	
	void Start() {
		int KanjiCountWithScore = GlobalData.KanjiScores.FindAll(u => u.Score >= 5).Count;
		stage2.isEnabled = true;

		if(GlobalData.isPro){
			stage3.isEnabled = true;
			
			stage4.isEnabled = true;
			
			stage5.isEnabled = true;
		}

		Audio_Mgt.instance.PlayBGM("Main Menu");
	}

	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Loaden.SetActive(true);
			Application.LoadLevel("StatScreen");
		}
	}

	public void SelectStage(string StageName) {
		StartCoroutine(StartTransitionAnim(StageName));
	}

	IEnumerator StartTransitionAnim(string StageName) {
		PlayerPrefs.SetString("SelectedStage", StageName);
		Loaden.SetActive(true);
		GlobalData.SelectedLevel = 0;

		// Stage numbers map in reverse, so stage1 gives 5 and stage5 gives 1; any other name
		// leaves 0, and the music keeps playing.
		switch(StageName){
		case "stage1": GlobalData.SelectedLevel = 5; break;									
		case "stage2": GlobalData.SelectedLevel = 4; break;									
		case "stage3": GlobalData.SelectedLevel = 3; break;									
		case "stage4": GlobalData.SelectedLevel = 2; break;									
		case "stage5": GlobalData.SelectedLevel = 1; break;									
		}
			
		if(GlobalData.SelectedLevel > 0) Audio_Mgt.instance.StopBGM();

		yield return new WaitForSeconds(Time.deltaTime);
		Application.LoadLevel(StageName);
	}
}
