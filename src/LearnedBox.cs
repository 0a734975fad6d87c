/*
 * Builds and shows the learned-kanji panel, with one scrollable text list for each level from 5
 * down to 1. The lists are filled from the player's saved kanji scores, joined with entries from
 * the kanji library. DisplayKanji rebuilds all five lists and then reopens the tab stored in
 * PlayerPrefs. The Open methods leave one list label visible with its button disabled, and save
 * that choice. Dragging sets a flag through the Start and End drag methods, and each LateUpdate
 * applies it to the slider; ShowMe and HideMe swap the panel with the character camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class LearnedBox : MonoBehaviour {

	[Header("Stage Reference")]
	public UILabel KanjiList;
	[Header("Stage Reference")]
	public UILabel KanjiList2;
	[Header("Stage Reference")]
	public UILabel KanjiList3;
	[Header("Stage Reference")]
	public UILabel KanjiList4;
	[Header("Stage Reference")]
	public UILabel KanjiList5;
	public UIButton Btn5;
	public UIButton Btn4;
	public UIButton Btn3;
	public UIButton Btn2;
	public UIButton Btn1;
	public Camera CharCamera;
	public UISlider SliderInstance;
	public UITextList UITextListInstance;
	public UITextList UITextListInstance2;
	public UITextList UITextListInstance3;
	public UITextList UITextListInstance4;
	public UITextList UITextListInstance5;

	/// <summary>
	/// Set between StartDragScroll and EndDragScroll; while it is true, LateUpdate moves the slider
	/// from mouse motion.
	/// </summary>
	bool StartScroll=false;

	void Start () {
	
	}

	void LateUpdate(){
		UpdateDragScroll ();
	}

	public void HideMe(){
		gameObject.SetActive (false);
		CharCamera.gameObject.SetActive (true);
	}

	public void ShowMe(){
		gameObject.SetActive (true);
		CharCamera.gameObject.SetActive (false);
	}

	/// <summary>
	/// Each entry is NGUI markup: number, kanji, score, meanings and up to three readings, wrapped
	/// in [sub] tags. Entries are gathered into one string and handed to the level's text list in
	/// chunks.
	/// </summary>
	public void DisplayKanji(){
	
		UITextListInstance.Clear ();
		UITextListInstance2.Clear ();
		UITextListInstance3.Clear ();
		UITextListInstance4.Clear ();
		UITextListInstance5.Clear ();
		KanjiList.text = "\n\r";
		int ReadingCounter = 1;
		int numCounter = 1;
		KanjiData thisKanjiData = null;
		string[] SubMeanings = null;
		string KanjiString = string.Empty;
		List<KanjiData> DBMaster = new List<KanjiData>();
		List<KanjiScore> Masterscores = new List<KanjiScore> ();
		// Levels run from 5 down to 1. lCounter numbers entries within a level, while numCounter
		// keeps counting across levels and resets only when a chunk is flushed.
		for(int levs=5;levs>=1;levs--){
			int lCounter = 1;
			DBMaster.Clear();
			Masterscores.Clear();
			switch(levs){
			case 5:
				DBMaster.AddRange (KanjiLibrary.instance.DB5);
				break;
			case 4:
				DBMaster.AddRange (KanjiLibrary.instance.DB4);
				break;
			case 3:
				DBMaster.AddRange (KanjiLibrary.instance.DB3);
				break;
			case 2:
				DBMaster.AddRange (KanjiLibrary.instance.DB2);
				break;
			case 1:
				DBMaster.AddRange (KanjiLibrary.instance.DB1);
				break;
			}
			// Only scored kanji at this level are listed. A score without a matching library entry
			// still adds its heading, closed on its own line, but gets no meanings, readings or
			// numbering.
			Masterscores.AddRange (GlobalData.KanjiScores.FindAll(u=>u.KLevel == levs));
			foreach (KanjiScore KScore in Masterscores) {
				thisKanjiData = null;
				ReadingCounter = 1;
				thisKanjiData = DBMaster.Find (u => u.Kanji == KScore.Kanji);
				KanjiString = KanjiString + lCounter.ToString() +". "+ KScore.Kanji+"[sub] - ";
				// A score of 1 reads "point", 5 or more is tinted green with NGUI colour tags, and
				// anything else, including 0, reads "points".
				if (KScore.Score == 1) {
					KanjiString = KanjiString + KScore.Score.ToString() +" point";
				} else if(KScore.Score >= 5){
					KanjiString = KanjiString + "[00ff00]"+ KScore.Score.ToString() +" points[-]";
				}else{
					KanjiString = KanjiString + KScore.Score.ToString() +" points";
				}

				KanjiString = KanjiString + "[/sub]\r\n[sub]Meanings: ";

				if(thisKanjiData==null){
					KanjiString = KanjiString + "[/sub]\n\r";
				}else{
					// Meanings are split on ';' and trimmed. When Concise is set, each one goes
					// through EncolorBB and they are rejoined with "; "; otherwise the raw Meaning
					// string is used unchanged.
					SubMeanings = thisKanjiData.Meaning.Split(new[]{';'});
					List<string> ListMeanings = new List<string>();
					foreach(string subm in SubMeanings){
						ListMeanings.Add(subm.Trim());
					}
					if(!string.IsNullOrEmpty(thisKanjiData.Concise)){
						for(int m = 0; m < ListMeanings.Count; m++){ string enMean = ListMeanings[m];
							// Every meaning but the last is followed by a separator.
							if(m != ListMeanings.Count - 1){
								KanjiString = KanjiString + KanjiLibrary.EncolorBB(thisKanjiData,enMean,true) + "; ";
							}else{
								KanjiString = KanjiString + KanjiLibrary.EncolorBB(thisKanjiData,enMean,true);
							}
						}
					}else{
						KanjiString = KanjiString + thisKanjiData.Meaning;
					}
					KanjiString = KanjiString + "[/sub]\n\r[sub][008888]Readings: ";
					// At most three readings are shown. With "a・b・c・d" the counter writes a, b,
					// then c and stops; a single reading is written at once with no comma.
					// Readings are converted to romaji only when isBlind is 0.
					SubMeanings = thisKanjiData.Reading.Split(new[]{'・'});
					foreach(string sReading in SubMeanings){
						if(ReadingCounter<3 && ReadingCounter<SubMeanings.Length){
							if(GlobalData.isBlind==0){
								KanjiString = KanjiString + KanjiLibrary.instance.ConvertToRomaji(sReading) + ", ";
							}else{
								KanjiString = KanjiString + sReading +",";
							}
						}else{
							if(GlobalData.isBlind==0){	
								KanjiString = KanjiString + KanjiLibrary.instance.ConvertToRomaji(sReading);
							}else{
								KanjiString = KanjiString + sReading;
							}
							break;
						}
						ReadingCounter++;
					}
					KanjiString = KanjiString + "[-][/sub]";
						if(numCounter<100){
							KanjiString = KanjiString + "\n\r";
						}
					lCounter++;
					numCounter++;
					// After 99 entries the string is handed to the level's list and restarted, so
					// each added block stays bounded.
					if(numCounter==100){

						numCounter=1;
						switch(levs){
						case 5:
							UITextListInstance5.Add(KanjiString);
							break;
						case 4:
							UITextListInstance4.Add(KanjiString);
							break;
						case 3:
							UITextListInstance3.Add(KanjiString);
							break;
						case 2:
							UITextListInstance2.Add(KanjiString);
							break;
						case 1:
							UITextListInstance.Add(KanjiString);
							break;
						}
						KanjiString = string.Empty;
					}
				}
			}

			// numCounter is reset on reaching 100, so this runs for every level and adds the
			// remaining text, which is empty when the level had no scored kanji.
			if(numCounter<100){
					switch(levs){
					case 5:
						UITextListInstance5.Add(KanjiString);
						break;
					case 4:
						UITextListInstance4.Add(KanjiString);
						break;
					case 3:
						UITextListInstance3.Add(KanjiString);
						break;
					case 2:
						UITextListInstance2.Add(KanjiString);
						break;
					case 1:
						UITextListInstance.Add(KanjiString);
						break;
					}
				KanjiString = string.Empty;
			}

		}
		// Restores the last opened tab; with no saved key, tab visibility is left as it is.
		if(PlayerPrefs.HasKey("CurrentTab")){
			switch(PlayerPrefs.GetInt ("CurrentTab")){
			case 5:
				OpenJLPT5List();
				break;
			case 4:
				OpenJLPT4List();
				break;
			case 3:
				OpenJLPT3List();
				break;
			case 2:
				OpenJLPT2List();
				break;
			case 1:
				OpenJLPT1List();
				break;
			}
		}
	}

	public void StartDragScroll(){
		StartScroll = true;
	}

	public void UpdateDragScroll(){
		if(StartScroll==true){
			float value = Input.GetAxis ("Mouse Y");
			// The slider moves by -mouseY × deltaTime. A Mouse Y of 2 at deltaTime 0.02 lowers the
			// value by 0.04, so dragging up moves the slider down.
			SliderInstance.value = SliderInstance.value + value* Time.deltaTime * 10f * (-.1f);
		}
	}

	public void EndDragScroll(){
		StartScroll = false;
	}

	/// <summary>
	/// Hides every list and makes every button clickable, so each Open method can then mark just
	/// one.
	/// </summary>
	public void CloseAllTabs(){
		KanjiList5.gameObject.SetActive(false);
		KanjiList4.gameObject.SetActive(false);
		KanjiList3.gameObject.SetActive(false);
		KanjiList2.gameObject.SetActive(false);
		KanjiList.gameObject.SetActive(false);
		Btn5.isEnabled=true;
		Btn4.isEnabled=true;
		Btn3.isEnabled=true;
		Btn2.isEnabled=true;
		Btn1.isEnabled=true;
	}

	public void OpenJLPT5List(){
		CloseAllTabs();
		Btn5.isEnabled=false;
		PlayerPrefs.SetInt ("CurrentTab",5);
		KanjiList5.gameObject.SetActive(true);
	}
	public void OpenJLPT4List(){
		CloseAllTabs();
		Btn4.isEnabled=false;
		PlayerPrefs.SetInt ("CurrentTab",4);
		KanjiList4.gameObject.SetActive(true);
	}
	public void OpenJLPT3List(){
		CloseAllTabs();
		Btn3.isEnabled=false;
		PlayerPrefs.SetInt ("CurrentTab",3);
		KanjiList3.gameObject.SetActive(true);
	}
	public void OpenJLPT2List(){
		CloseAllTabs();
		Btn2.isEnabled=false;
		PlayerPrefs.SetInt ("CurrentTab",2);
		KanjiList2.gameObject.SetActive(true);
	}
	public void OpenJLPT1List(){
		CloseAllTabs();
		Btn1.isEnabled=false;
		PlayerPrefs.SetInt ("CurrentTab",1);
		KanjiList.gameObject.SetActive(true);
	}
}
