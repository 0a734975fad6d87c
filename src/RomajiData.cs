/// <summary>
/// One row of the kana table: a hiragana, its katakana and their romaji.
/// </summary>
[System.Serializable]
public class RomajiData {
	public string Hiragana;
	public string Katakana;
	public string Romaji;

	public RomajiData(string hiragana, string katakana, string romaji){
		Hiragana = hiragana;
		Katakana = katakana;
		Romaji = romaji;
	}
}
