/*
 * Runs the character stat screen. Start keeps only the player entity matching the saved class,
 * loads its data, and publishes its class, level and kanji experience to GlobalData and UI_Stats.
 * It then builds the learned-kanji lists and reads the boss trophy counts to set the level cap
 * before the equip boxes are initialised. Pro-only content is greyed out for free users. The other
 * methods share a screenshot through an Android share intent, toggle romaji, show the ability
 * description, handle Escape, and save before a scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatScreenMgt : MonoBehaviour {

	[Header("Stage Reference")]
	public PlayerEntity[] PlayerEntities;
	public UILabel Class_Lbl;
	public UILabel Level_Lbl;
	public UILabel Gold_Lbl;
	public EquipBox[] EquipBoxes;
	public LearnedBox lbox;
	public UITextList UITextListInstance;
	public UITexture RoninSpr;
	public UITexture SamuraiSpr;
	public UITexture ShinobiSpr;
	public UITexture KannushiSpr;
	public UILabel RomajiToggle;
	public UILabel AbilityDesc;
	/// <summary>
	/// The entity chosen in Start; Update and most handlers dereference it, so Start must have
	/// found one.
	/// </summary>
	PlayerEntity PlayerCharacter;
	/// <summary>
	/// Guards StartSharing, so a second press while TakeScr is running starts nothing.
	/// </summary>
	bool isSharing =false;
	public GameObject StatDescBox;
	public GameObject QuestionMk;
	public GameObject FbShare;
	public UILabel N5BossTrophy;
	public UILabel N4BossTrophy;
	public UILabel N3BossTrophy;
	public UILabel N2BossTrophy;
	public UILabel N1BossTrophy;
	public UIButton KanjiLister;
	public List<UI2DSprite> ProOnlyBoss = new List<UI2DSprite>();

	/// <summary>
	/// Creates the audio manager from Resources when none exists yet, and names the clone
	/// "Audio_Mgt" in place of the default clone name.
	/// </summary>
	void Awake() {
		if(Audio_Mgt.instance==null){
			GameObject BGM = GameObject.Instantiate(Resources.Load<GameObject>("Audio_Mgt"));
			BGM.name = "Audio_Mgt";
		}
	}

	void Start () {
		// The entity whose name equals the saved Class is activated and loaded, and its portrait
		// is picked by name substring; every other entity is destroyed.
		foreach(PlayerEntity ent in PlayerEntities){
			if(PlayerPrefs.GetString("Class")==ent.name){
				ent.gameObject.SetActive(true);
				if(ent.name.Contains("Samurai")){
					SamuraiSpr.gameObject.SetActive(true);
				}else if(ent.name.Contains("Shinobi")){
					ShinobiSpr.gameObject.SetActive(true);
				}else if(ent.name.Contains("Kannushi") || ent.name.Contains("Kyonshi")){
					KannushiSpr.gameObject.SetActive(true);
				}else if(ent.name.Contains("Ronin")){
					RoninSpr.gameObject.SetActive(true);
				}
				PlayerCharacter = ent;
				PlayerCharacter.LoadData();
			}else{
				Destroy(ent.gameObject);
			}
		}
		// The Kannushi entity is shown under the label Kyonshi, here and in the share text.
		if(PlayerCharacter.name=="Kannushi"){
			Class_Lbl.text = "Kyonshi";
		}else{
			Class_Lbl.text =   PlayerCharacter.name;
		}

		if(GlobalData.KanjiScores!=null){
			// Kanji experience counts scores of 5 or more, the same threshold LearnedBox tints
			// green; with no score list it is 0.
			PlayerCharacter.KanjiExp = GlobalData.KanjiScores.FindAll(u=>u.Score>=5).Count;
		}else{
			PlayerCharacter.KanjiExp = 0;
		}
		GlobalData.KanjiExp = PlayerCharacter.KanjiExp;//update global data kanji exp
		GlobalData.SelectedClass = PlayerCharacter.name;
		GlobalData.Level = PlayerCharacter.Level;
		UI_Stats.instance.PlayerCharacter = PlayerCharacter;

		// isBlind must be read before DisplayKanji, which uses it to choose between romaji and raw
		// readings.
		GlobalData.isBlind = PlayerPrefs.GetInt("isBlind");
		lbox.DisplayKanji ();

		if(GlobalData.isBlind>=1){
			RomajiToggle.text = "Romaji:Off";
		}else{
			RomajiToggle.text = "Romaji:On";
		}

		//limit break
		if(PlayerPrefs.HasKey("N5BD")){
			// Each trophy label is capped at 9 and left untouched when its key is missing.
			N5BossTrophy.text = Mathf.Min(9,PlayerPrefs.GetInt("N5BD",0)).ToString();
		}
		if(PlayerPrefs.HasKey("N4BD")){
			N4BossTrophy.text = Mathf.Min(9,PlayerPrefs.GetInt("N4BD",0)).ToString();
		}
		if(PlayerPrefs.HasKey("N3BD")){
			N3BossTrophy.text = Mathf.Min(9,PlayerPrefs.GetInt("N3BD",0)).ToString();
		}
		if(PlayerPrefs.HasKey("N2BD")){
			N2BossTrophy.text = Mathf.Min(9,PlayerPrefs.GetInt("N2BD",0)).ToString();
		}
		if(PlayerPrefs.HasKey("N1BD")){
			N1BossTrophy.text = Mathf.Min(9,PlayerPrefs.GetInt("N1BD",0)).ToString();
		}

		// The cap is 50 by default, 100 once all five trophy keys exist, and 200 once each count
		// is also at least 9. For example, counts 9, 9, 9, 9, 3 give 100.
		GlobalData.LevelCap = 50;
		if(PlayerPrefs.HasKey("N5BD") && PlayerPrefs.HasKey("N4BD") && PlayerPrefs.HasKey("N3BD")
		   && PlayerPrefs.HasKey("N2BD") && PlayerPrefs.HasKey("N1BD")){
				GlobalData.LevelCap = 100;
		}
		if(PlayerPrefs.HasKey("N5BD") && PlayerPrefs.HasKey("N4BD") && PlayerPrefs.HasKey("N3BD")
		   && PlayerPrefs.HasKey("N2BD") && PlayerPrefs.HasKey("N1BD") &&
		   PlayerPrefs.GetInt("N5BD")>=9 && PlayerPrefs.GetInt("N4BD")>=9 && PlayerPrefs.GetInt("N3BD")>=9 &&
		   PlayerPrefs.GetInt("N2BD")>=9 && PlayerPrefs.GetInt("N1BD")>=9){
			GlobalData.LevelCap = 200;
		}

		// The boxes are set up once the cap is known, since Buy is on only below it.
		foreach(EquipBox box in EquipBoxes){
			box.InitializeEquipBox(PlayerCharacter);
		}

		// For free users, the kanji lister is disabled and each pro-only boss sprite is greyed to
		// half intensity with its child label hidden.
		if(!GlobalData.isPro){
			KanjiLister.isEnabled =false;
			foreach(UI2DSprite SpriteIX in ProOnlyBoss){
				SpriteIX.color = new Color(0.5f,0.5f,0.5f);
				SpriteIX.GetComponentInChildren<UILabel>().gameObject.SetActive(false);
			}
		}
	}

	public void StartSharing(){
		if(!isSharing){
			isSharing = true;
			StartCoroutine (TakeScr ());
		}
	}

	/// <summary>
	/// The boxes are reset and the help and share buttons hidden so they stay out of the
	/// screenshot; they return 3 seconds after the share call.
	/// </summary>
	public IEnumerator TakeScr(){
		foreach(EquipBox box in EquipBoxes){
			box.ResetBox();
		}
		QuestionMk.SetActive (false);
		FbShare.SetActive (false);
		yield return new WaitForSeconds (0.1f);
		ShareToFacebook ();
		yield return new WaitForSeconds (3f);
		QuestionMk.SetActive (true);
		FbShare.SetActive (true);
		isSharing = false;
	}

	public void ShareToFacebook(){
		string fileName = "KanjiNoOwari.png";
		string subject = "Kanji No Owari!";
		string textBody = string.Empty;
		if(GlobalData.SelectedClass!="Kannushi"){
			textBody = "Class: "+GlobalData.SelectedClass+" | Level:"+GlobalData.Level+" | Kanji EXP:"+GlobalData.KanjiExp;
		}else{
			textBody = "Class: Kyonshi | Level:"+GlobalData.Level+" | Kanji EXP:"+GlobalData.KanjiExp;
		}

		string playStoreLink = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";

		// Captured at four times the screen resolution; the code below looks for the file under
		// persistentDataPath.
		Application.CaptureScreenshot(fileName,4);

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), textBody);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), playStoreLink);
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = new AndroidJavaObject("java.io.File", Application.persistentDataPath + "/" + fileName);
		AndroidJavaObject uriObject2 = uriClass.CallStatic<AndroidJavaObject>("fromFile", uriObject);
		bool fileExist = uriObject.Call<bool>("exists");
		Debug.Log("File exist : "+fileExist);
		// The image is attached only when the file is found; otherwise the intent is sent with
		// text alone.
		if(fileExist){
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject2);
		}

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		// Hands the intent to Android through Unity's current activity.
		currentActivity.Call ("startActivity", intentObject);
	}

	/// <summary>
	/// Flips the stored flag between 0 and 1, treating any value of 0 or less as romaji on. Lists
	/// already built keep their format until DisplayKanji runs again.
	/// </summary>
	public void ToggleRomaji(){
		if(PlayerPrefs.GetInt("isBlind") <= 0){
			PlayerPrefs.SetInt ("isBlind", 1);
			GlobalData.isBlind = 1;
			RomajiToggle.text = "Romaji:Off";
		}else{
			PlayerPrefs.SetInt ("isBlind", 0);
			GlobalData.isBlind = 0;
			RomajiToggle.text = "Romaji:On";
		}
	}

	void Update () {
		// Gold is redrawn every frame. Escape closes the innermost open layer first: the stat
		// description, then the learned box, and only then the screen itself, returning to the
		// title.
		Gold_Lbl.text = PlayerCharacter.Gold.ToString ();
		if(Input.GetKeyUp(KeyCode.Escape)){
			if (StatDescBox.activeInHierarchy) {
				CloseStatDesc();
			}else if(lbox.gameObject.activeInHierarchy){
				lbox.HideMe();
			}else{
				Application.LoadLevel ("TitleScreen");
			}
		}
	}

	public void TransitionScreen(string StageName){
		StartCoroutine (StartTransitionAnim (StageName));
	}

	public void ShowStatDesc(){
		// The character model is hidden while the box is open and restored by CloseStatDesc.
		PlayerCharacter.gameObject.SetActive (false);
		StatDescBox.SetActive (true);
		// The ability text is built only the first time, while the label is still empty; an
		// unmatched class name gets only the separator line.
		if(AbilityDesc.text.Trim ()==string.Empty){
			string AbiString = "ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー\n\r";
			switch(PlayerCharacter.name){
			case "Samurai":
				AbiString = AbiString + "Samurai Abilities\n\r";
				AbiString = AbiString + "Active - Dragon Stance : +300% def, regains hp for the duration.\n\r";
				AbiString = AbiString + "Passive - Sharp Instinct: +10% absolute block, disrupts target even when missing.";
				break;
			case "Ronin":
				AbiString = AbiString + "Ronin Abilities\n\r";
				AbiString = AbiString + "Active - Berserker's Mark: Damage +200%, but armour/evasion reduced to 0.\n\r";
				AbiString = AbiString + "Passive - Absolute Willpower : At <50% hp, Crit and Lifesteal values x150%.";
				break;
			case "Kannushi":
				AbiString = AbiString + "Kyonshi Abilities\n\r";
				AbiString = AbiString + "Active - Spirit Strike: On next attack, damage x5, crit +25%, lifesteal +15%.\n\r";
				AbiString = AbiString + "Passive - Sealing Prowess : At <50% hp, choices are reduced to three.";
				break;
			case "Shinobi":
				AbiString = AbiString + "Shinobi Abilities\n\r";
				AbiString = AbiString + "Active - Shadow Form : Evade everything, Crit% doubled for the duration.\n\r";
				AbiString = AbiString + "Passive - Fury : Increases damage per combo, up to weapon level x2.";
				break;
			}
			AbilityDesc.text = AbiString;
		}
	}

	public void CloseStatDesc(){
		PlayerCharacter.gameObject.SetActive (true);
		StatDescBox.SetActive (false);
	}

	/// <summary>
	/// Waits about one frame, then saves the player before the new scene is loaded.
	/// </summary>
	IEnumerator StartTransitionAnim(string StageName){
		yield return new WaitForSeconds (Time.deltaTime);
		PlayerCharacter.SaveData ();
		Application.LoadLevel (StageName);
	}
}
