using System.Collections.Generic;

/// <summary>
/// One kanji row of a JLPT table. The 8-column rows also fill the readings and the word-class
/// senses; the strings start empty, so a 3-column row leaves them empty, not null.
/// </summary>
[System.Serializable]
public class KanjiData {
	public string Kanji;
	public string Reading;
	public string Meaning;
	public int Level;
	public string OnyomiReading = string.Empty;
	public string KunyomiReading = string.Empty;
	public string Concise = string.Empty;
	public string Nouns = string.Empty;
	public string Verbs = string.Empty;
	public string Adjectives = string.Empty;
	public string Extras = string.Empty;
	// The senses given to the constructor, split on ';' and trimmed. Wrong choices draw from these.
	public List<string> ConvertedMeaning = new List<string>();

	public KanjiData(string kanji, string reading, string meaning, int level){
		Kanji = kanji;
		Reading = reading;
		Meaning = meaning;
		Level = level;
		foreach(string m in meaning.Split(';')){
			ConvertedMeaning.Add(m.Trim());
		}
	}
}
