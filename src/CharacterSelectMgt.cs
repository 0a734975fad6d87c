using UnityEngine;

/// <summary>
/// The Characters scene: each class button starts a new game with its fighter.
/// </summary>
public class CharacterSelectMgt : MonoBehaviour {

	/// <summary>
	/// Restores the new-game defaults, gives them to the fighter, whose class stats are its own,
	/// saves it as the chosen class and opens the stat screen.
	/// </summary>
	public void SelectClass(PlayerEntity Fighter){
		GlobalData.ResetAll();
		GlobalData.SelectedClass = Fighter.name;
		Fighter.Level = GlobalData.Level;
		Fighter.KanjiExp = GlobalData.KanjiExp;
		Fighter.WeaponLvl = GlobalData.WeaponLvl;
		Fighter.ArmorLvl = GlobalData.ArmorLvl;
		Fighter.AccessoryLvl = GlobalData.AccessoryLvl;
		Fighter.Gold = GlobalData.Gold;
		Fighter.SaveData();
		Application.LoadLevel("StatScreen");
	}
}
