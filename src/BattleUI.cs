using UnityEngine;

/// <summary>
/// The battle's HP display: the player's bar and "hp/max" label, and one bar and label for each
/// enemy slot. Other scripts reach it through the static instance set in Awake.
/// </summary>
public class BattleUI : MonoBehaviour {
	public static BattleUI instance;
	public UISprite PlayerHPBar;
	public UILabel PlayerHPVal;
	public UISprite HPBar1, HPBar2, HPBar3;
	public UILabel HPVal1, HPVal2, HPVal3;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Fills the JLPT progress bar with the share of the current level's kanji that have 5 points
	/// or more.
	/// </summary>
	public void UpdateJLPTProgress(){
		int learned = KanjiLibrary.instance.ActiveJLPT.FindAll(k => GlobalData.KanjiScores.Exists(u => u.Kanji == k.Kanji && u.Score >= 5)).Count;
		BattleScreenMgt.instance.ExpBar.fillAmount = (float)learned / KanjiLibrary.instance.ActiveJLPT.Count;
	}
}
