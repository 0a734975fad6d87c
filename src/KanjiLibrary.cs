/*
 * Loads tab-separated kanji tables into one list per level, keeps the player's saved per-kanji
 * scores, converts kana readings to romaji and colors meanings by word class with bracket markup.
 * Awake must keep its order: LoadUpScores fills GlobalData.PerStageScore, which InitKanjiGroup and
 * populateAllDB then read, and setting CurrentJLPT last points ActiveJLPT at a filled list. The
 * static instance field exposes the last awakened object to other classes, and AddKanji updates
 * GlobalData.KanjiScores and saves each changed record.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class KanjiLibrary : MonoBehaviour {
	public static KanjiLibrary instance;
	public List<KanjiData> CurrentKanjiGroup = new List<KanjiData> ();
	public List<RomajiData> RomajiRows = new List<RomajiData> ();

	public List<KanjiData> ActiveJLPT = new List<KanjiData>();
	public Dictionary<string, int> PerStageScore = new Dictionary<string, int>();

	public List<KanjiData> DB5 = new List<KanjiData> ();
	public List<KanjiData> DB4 = new List<KanjiData> ();
	public List<KanjiData> DB3 = new List<KanjiData> ();
	public List<KanjiData> DB2 = new List<KanjiData> ();
	public List<KanjiData> DB1 = new List<KanjiData> ();
	public int JLPT5Score = 0;
	public int JLPT4Score = 0;
	public int JLPT3Score = 0;
	public int JLPT2Score = 0;
	public int JLPT1Score = 0;
	private int jlevel = 0;
	/// <summary>
	/// Setting a level from 1 to 5 points ActiveJLPT at that level's list itself, not a copy, so a
	/// later reload by populateAllDB shows through; any other value changes only the stored number.
	/// </summary>
	public int CurrentJLPT{
		get{
			return jlevel;
		}
		set{
			switch(value){
			case 5:
				ActiveJLPT = DB5;
				break;
			case 4:
				ActiveJLPT = DB4;
				break;
			case 3:
				ActiveJLPT = DB3;
				break;
			case 2:
				ActiveJLPT = DB2;
				break;
			case 1:
				ActiveJLPT = DB1;
				break;
			}
			jlevel = value;
		}
	}

	public TextAsset JLPT5DB, JLPT4DB, JLPT3DB, JLPT2DB, JLPT1DB, ROMAJIDB, JINMEIYOUDB;

	void Awake(){
		instance = this;
		LoadUpScores ();
		InitializeRomajiTable ();
		InitKanjiGroup ();
		CurrentJLPT = GlobalData.SelectedLevel;
	}
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	/// <summary>
	/// Levels 5 and 4 are loaded here in every case; levels 3 to 1 load only when GlobalData.isPro
	/// is set, and otherwise their scores are set to 0 and their lists are left as they were.
	/// </summary>
	public void InitKanjiGroup(){
		populateAllDB (JLPT5DB, 5);
		populateAllDB (JLPT4DB, 4);
		JLPT5Score = GlobalData.PerStageScore ["JLPT5"];
		JLPT4Score = GlobalData.PerStageScore ["JLPT4"];

		if (GlobalData.isPro) {
			populateAllDB (JLPT3DB, 3);
			populateAllDB (JLPT2DB, 2);
			populateAllDB (JLPT1DB, 1);
			JLPT3Score = GlobalData.PerStageScore ["JLPT3"];
			JLPT2Score = GlobalData.PerStageScore ["JLPT2"];
			JLPT1Score = GlobalData.PerStageScore ["JLPT1"];
		} else {
			JLPT3Score = 0;
			JLPT2Score = 0;
			JLPT1Score = 0;
		}
	}

	public void populateAllDB(TextAsset table, int level){
		// first clear existing data
		switch(level){
		case 5:
			DB5.Clear();
			break;
		case 4:
			DB4.Clear();
			break;
		case 3:
			DB3.Clear();
			break;
		case 2:
			DB2.Clear();
			break;
		case 1:
			DB1.Clear();
			break;
		}
		// Each line yields one entry, split on tabs: a row of four columns or fewer uses columns 0
		// to 2 as given, while a longer row reads columns 1 to 7 into the readings, the concise
		// text and the four word-class fields, then rebuilds Meaning from them.
		List<string> lines = new List<string>(table.text.Split('\n'));
		// Once 808 or more level-1 kanji have a saved score of 5 or more, the extra table is added
		// to level 1.
		if (level == 1 && GlobalData.PerStageScore ["JLPT1"] >= 808) {
			lines.AddRange (JINMEIYOUDB.text.Split ('\n'));
		}

		foreach (string s in lines) {
			string[] cols = s.Split ('\t');

			KanjiData tmp = new KanjiData (cols [0], cols [1], cols [2], level);
			if (cols.Length > 4) {
				tmp = new KanjiData (cols [0], cols [1] + "・"+ cols [2], cols[3].Trim(), level);
				tmp.OnyomiReading = cols [1];
				tmp.KunyomiReading = cols [2];
				tmp.Concise = cols [3].Trim ();
				tmp.Nouns = cols [4].Trim ();
				tmp.Verbs = cols [5].Trim ();
				tmp.Adjectives = cols [6].Trim ();
				tmp.Extras = cols [7].Trim ();
				if (tmp.Nouns != string.Empty) {
					// Drops one trailing ';', so "a;b;" becomes "a;b" and the later split adds no
					// empty entry.
					if (tmp.Nouns.LastIndexOf (";") == (tmp.Nouns.Length - 1)) {
						tmp.Nouns = tmp.Nouns.Remove (tmp.Nouns.Length - 1);
					}
				}
				if (tmp.Verbs != string.Empty) {
					if (tmp.Verbs.LastIndexOf (";") == (tmp.Verbs.Length - 1)) {
						tmp.Verbs = tmp.Verbs.Remove (tmp.Verbs.Length - 1);
					}
				}
				if (tmp.Adjectives != string.Empty) {
					if (tmp.Adjectives.LastIndexOf (";") == (tmp.Adjectives.Length - 1)) {
						tmp.Adjectives = tmp.Adjectives.Remove (tmp.Adjectives.Length - 1);
					}
				}
				if (tmp.Extras != string.Empty) {
					if (tmp.Extras.LastIndexOf (";") == (tmp.Extras.Length - 1)) {
						tmp.Extras = tmp.Extras.Remove (tmp.Extras.Length - 1);
					}
				}
				tmp.Meaning = string.Empty;
				List<string> lines_meaning = new List<string>();

				if (tmp.Nouns != string.Empty) {
					lines_meaning.AddRange (tmp.Nouns.Split (';'));
				}
				if (tmp.Verbs != string.Empty) {
					lines_meaning.AddRange (tmp.Verbs.Split (';'));
				}
				if (tmp.Adjectives != string.Empty) {
					lines_meaning.AddRange (tmp.Adjectives.Split (';'));
				}
				if (tmp.Extras != string.Empty) {
					lines_meaning.AddRange (tmp.Extras.Split (';'));
				}

				// The entries are joined with ';', one between each entry and the next. With nouns
				// "a;b" and verbs "a", the result is "a;b;a".
				for (int m = 0; m < lines_meaning.Count; m++) { string s2 = lines_meaning [m];
					if (m != lines_meaning.Count - 1) {
						tmp.Meaning = tmp.Meaning + s2 + ";";
					} else {
						tmp.Meaning += s2;
					}
				}
			}

			// Entries are appended in file order, and duplicates are kept.
			switch(level){
			case 5:
				DB5.Add (tmp);
				break;
			case 4:
				DB4.Add (tmp);
				break;
			case 3:
				DB3.Add (tmp);
				break;
			case 2:
				DB2.Add (tmp);
				break;
			case 1:
				DB1.Add (tmp);
				break;
			}
		}
	}

	/// <summary>
	/// With no argument it returns a random entry of the current level, the int upper bound of
	/// Random.Range being exclusive; with a kanji it returns the first matching entry of that
	/// level, or null if none matches. A level outside 1 to 5 also gives null.
	/// </summary>
	public KanjiData GetKanji(string kanji = ""){
		KanjiData returnKanji = null;
		if (kanji == string.Empty) {
			switch(CurrentJLPT){
			case 5:
				returnKanji = DB5[Random.Range(0, DB5.Count)];
				break;
			case 4:
				returnKanji = DB4[Random.Range(0, DB4.Count)];
				break;
			case 3:
				returnKanji = DB3[Random.Range(0, DB3.Count)];
				break;
			case 2:
				returnKanji = DB2[Random.Range(0, DB2.Count)];
				break;
			case 1:
				returnKanji = DB1[Random.Range(0, DB1.Count)];
				break;
			}
		} else {
			switch(CurrentJLPT){
			case 5:
				returnKanji = DB5.Find (delegate(KanjiData u) {
					return u.Kanji == kanji;
				});
				break;
			case 4:
				returnKanji = DB4.Find (delegate(KanjiData u) {
					return u.Kanji == kanji;
				});
				break;
			case 3:
				returnKanji = DB3.Find (delegate(KanjiData u) {
					return u.Kanji == kanji;
				});
				break;
			case 2:
				returnKanji = DB2.Find (delegate(KanjiData u) {
					return u.Kanji == kanji;
				});
				break;
			case 1:
				returnKanji = DB1.Find (delegate(KanjiData u) {
					return u.Kanji == kanji;
				});
				break;
			}
		}

		return returnKanji;
	}

	public void InitializeRomajiTable(){
		// Each line is split on commas into three columns, passed to RomajiData in order.
		string[] data = ROMAJIDB.text.Split ('\n');
		foreach (string s in data) {
			string[] cols = s.Split (',');
			RomajiData tmp = new RomajiData (cols[0], cols[1], cols[2]);
			RomajiRows.Add (tmp);
		}
	}

	/// <summary>
	/// Maps each character to the first row whose hiragana field contains it, then tries the
	/// katakana fields; characters matching neither are dropped. A geminate marker prints nothing
	/// itself but doubles the first letter of the next mapped character, so a marker before a kana
	/// mapped to "ka" gives "kka". Katakana output is wrapped in [b] and [/b], and '。' becomes '.'.
	/// </summary>
	public string ConvertToRomaji(string reading){
		StringBuilder sb = new StringBuilder ();
		char[] KanaPieces = reading.ToCharArray ();
		bool GeminateFlag = false;
		for(int i = 0; i < KanaPieces.Length; i++){
			RomajiData TmpData = null;
			if (KanaPieces [i] == 'っ' || KanaPieces [i] == 'ッ') {
				// set gemination flag
				GeminateFlag = true;
			} else if (KanaPieces [i] == '。') {
				sb.Append ('.');
			} else {
				bool isKatakana = false;

				if (RomajiRows.Exists (delegate (RomajiData u) {
					return u.Hiragana.Contains (KanaPieces [i].ToString ());
				})) {
					TmpData = RomajiRows.Find (delegate (RomajiData u) {
						return u.Hiragana.Contains (KanaPieces [i].ToString ());
					});
				} else if (RomajiRows.Exists (delegate (RomajiData u) {
					return u.Katakana.Contains (KanaPieces [i].ToString ());
				})) {
					isKatakana = true;
					TmpData = RomajiRows.Find (delegate (RomajiData u) {
						return u.Katakana.Contains (KanaPieces [i].ToString ());
					});
				}

				if (TmpData != null) {
					
					if (isKatakana) {
						sb.Append ("[b]");
					}
					// The flag stays set across unmapped characters and is cleared only when a
					// mapped one uses it.
					if (GeminateFlag) {
						GeminateFlag = false;
						sb.Append (TmpData.Romaji [0]);
					}
					sb.Append (TmpData.Romaji);
					if (isKatakana) {
						sb.Append ("[/b]");
					}
				}
			}
		}
		return sb.ToString ();
	}
	/// <summary>
	/// Searches every saved score, and if several records share the kanji the last one wins. A
	/// known kanji gains one point; a new one starts at 1 with the current level, and only then
	/// does GlobalData.KanjiExp grow.
	/// </summary>
	public static void AddKanji(string k){
	    KanjiScore tmpKS = null;
	    foreach(KanjiScore ks in GlobalData.KanjiScores.ToArray()){
	      if(ks.Kanji == k){
	        tmpKS = ks;
	      }
	    }
	    if(tmpKS != null){
	      tmpKS.Score += 1;
	      tmpKS.SaveToPlayerPrefs();
	    } else {
	      tmpKS = new KanjiScore();
	      tmpKS.Kanji = k;
	      tmpKS.KLevel = instance.CurrentJLPT;
	      tmpKS.Score = 1;
	      tmpKS.SaveToPlayerPrefs();
	      GlobalData.KanjiScores.Add(tmpKS);
	      GlobalData.KanjiExp += 1;
	    }
	}
	/// <summary>
	/// Rebuilds all scores from PlayerPrefs. Each comma-separated entry is one character followed
	/// by its score, so "X7" gives kanji "X" and score 7, which counts toward that level's
	/// PerStageScore since it is 5 or more; an entry containing '-' is kept with score 0 and not
	/// counted.
	/// </summary>
	public static void LoadUpScores(){
		GlobalData.PerStageScore.Clear ();
		GlobalData.PerStageScore.Add ("JLPT1", 0);
		GlobalData.PerStageScore.Add ("JLPT2", 0);
		GlobalData.PerStageScore.Add ("JLPT3", 0);
		GlobalData.PerStageScore.Add ("JLPT4", 0);
		GlobalData.PerStageScore.Add ("JLPT5", 0);
	    GlobalData.KanjiScores.Clear();
		for (int i = 1; i <= 5; i++) {
			if (PlayerPrefs.HasKey ("PlayerKanjis" + i)) {
				string[] Kanjis = PlayerPrefs.GetString ("PlayerKanjis" + i).Split (',');
				foreach (string k in Kanjis) {
					KanjiScore tmp = new KanjiScore ();
					tmp.Kanji = k [0].ToString ();
					tmp.KLevel = i;
					if (!k.Contains ("-")) {
						tmp.Score = int.Parse (k.Substring (1));

						if (tmp.Score >= 5) {
							GlobalData.PerStageScore ["JLPT" + i]++;
						}

					} else {
						tmp.Score = 0;
					}

					GlobalData.KanjiScores.Add (tmp);
				}
			}
		}
	}

	/// <summary>
	/// Tests the trimmed meaning against nouns, verbs, adjectives and extras in that order, so a
	/// meaning in several lists takes the first list's color tag. With trackConcise, a meaning also
	/// found in Concise gets [/sub] before and [sub] after, closing a surrounding sub span around
	/// it and reopening it. A meaning in no list comes back unchanged and untrimmed.
	/// </summary>
	public static string EncolorBB(KanjiData prime, string meaning, bool trackConcise = false){
		// first, check kanji data 
		string[] tmpStrings = null;
		List<string> tmpList = new List<string>();
		string[] concise = prime.Concise.Split (';');
		// check nouns
		if (!string.IsNullOrEmpty (prime.Nouns)) {
			tmpStrings = prime.Nouns.Split (';');
			foreach (string s in tmpStrings) {
				tmpList.Add(s.Trim());
			}
			if(tmpList.Contains(meaning.Trim())){
				if (trackConcise) {
					foreach (string s in concise) {
						if (meaning.Trim () == s.Trim ()) {
							return "[/sub]" + "[ffffaa]" + meaning.Trim () + "[-]" + "[sub]";
						}
					}
				}
				return "[ffffaa]" + meaning.Trim () + "[-]";
			}
		}
		// check verbs
		if (!string.IsNullOrEmpty (prime.Verbs)) {
			tmpList.Clear ();
			tmpStrings = prime.Verbs.Split (';');
			foreach (string s in tmpStrings) {
				tmpList.Add(s.Trim());
			}
			if(tmpList.Contains(meaning.Trim())){
				if (trackConcise) {
					foreach (string s in concise) {
						if (meaning.Trim () == s.Trim ()) {
							return "[/sub]" + "[ffaaaa]" + meaning.Trim () + "[-]" + "[sub]";
						}
					}
				}
				return "[ffaaaa]" + meaning.Trim () + "[-]";
			}
		}
		// check adjs
		if (!string.IsNullOrEmpty (prime.Adjectives)) {
			tmpList.Clear ();
			tmpStrings = prime.Adjectives.Split (';');
			foreach (string s in tmpStrings) {
				tmpList.Add(s.Trim());
			}
			if(tmpList.Contains(meaning.Trim())){
				if (trackConcise) {
					foreach (string s in concise) {
						if (meaning.Trim () == s.Trim ()) {
							return "[/sub]" + "[aaffff]" + meaning.Trim () + "[-]" + "[sub]";
						}
					}
				}
				return "[aaffff]" + meaning.Trim () + "[-]";
			}
		}
		// check exras
		if (!string.IsNullOrEmpty (prime.Extras)) {
			tmpList.Clear ();
			tmpStrings = prime.Extras.Split (';');
			foreach (string s in tmpStrings) {
				tmpList.Add(s.Trim());
			}
			if(tmpList.Contains(meaning.Trim())){
				if (trackConcise) {
					foreach (string s in concise) {
						if (meaning.Trim () == s.Trim ()) {
							return "[/sub]" + "[ff80ff]" + meaning.Trim () + "[-]" + "[sub]";
						}
					}
				}
				return "[ff80ff]" + meaning.Trim () + "[-]";
			}
		}
		return meaning;
	}
}
