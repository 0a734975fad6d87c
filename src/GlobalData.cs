using UnityEngine;
using System.Collections.Generic;

public class GlobalData {
	public static StatsData PrimaryStats;
	public static List<KanjiScore> KanjiScores = new List<KanjiScore>();
	public static Dictionary<string, int> PerStageScore = new Dictionary<string, int>();
	public static string SelectedClass;
	public static int Level, KanjiExp;
	public static int WeaponLvl, ArmorLvl, AccessoryLvl;
	public static string WeaponString, ArmorString, AccessoryString;
	public static int isBlind;
	public static int Gold;
	public static int LevelCap;
	public static int SelectedLevel;
	
	// pro
	public static bool isPro;

	/// <summary>
	/// Restores new-game defaults. SelectedLevel 5 is the value stage1 maps to. isPro, LevelCap,
	/// SelectedClass and the equipment strings keep their current values.
	/// </summary>
	public static void ResetAll(){
		PrimaryStats = new StatsData();
		Level = 1;
		KanjiExp = 0;
		WeaponLvl = 1;
		ArmorLvl = 1;
		AccessoryLvl = 1;
		Gold = 50;
		SelectedLevel = 5;
	}
}
