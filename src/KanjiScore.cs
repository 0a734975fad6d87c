using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A kanji's points. It is saved in the PlayerPrefs string "PlayerKanjis"+KLevel, a comma list of
/// entries that are each the kanji followed by its score, as LoadUpScores reads it.
/// </summary>
[System.Serializable]
public class KanjiScore {
	public string Kanji;
	public int KLevel;
	public int Score;

	/// <summary>
	/// Replaces this kanji's entry where it is already saved, else appends it. Empty entries are
	/// never written, since LoadUpScores throws on one.
	/// </summary>
	public void SaveToPlayerPrefs(){
		string key = "PlayerKanjis" + KLevel;
		List<string> entries = new List<string>();
		foreach(string e in PlayerPrefs.GetString(key).Split(',')){
			if(e != string.Empty){
				entries.Add(e);
			}
		}
		int index = entries.FindIndex(e => e[0].ToString() == Kanji);
		if(index >= 0){
			entries[index] = Kanji + Score;
		}else{
			entries.Add(Kanji + Score);
		}
		PlayerPrefs.SetString(key, string.Join(",", entries.ToArray()));
	}
}
