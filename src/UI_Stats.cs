/*
 * Mirrors the current player's stats into labels every frame, once StatScreenMgt hands it a
 * PlayerCharacter through the static instance set in Awake.
 */
using UnityEngine;

public class UI_Stats : MonoBehaviour {

	public static UI_Stats instance;
	public UILabel JobClass;
	public UILabel EXP;
	public UILabel HP;
	public UILabel Atk;
	public UILabel Defense;
	public UILabel Eva;
	public UILabel Crit;
	[HideInInspector]
	public PlayerEntity PlayerCharacter;

	void Awake(){
		instance = this;
	}

	void Start () {

	}

	void Update () {
		if(PlayerCharacter!=null){
		JobClass.text = PlayerCharacter.name;
		if(PlayerCharacter.name=="Kannushi"){
			JobClass.text = "Kyonshi";
		}
		EXP.text = PlayerCharacter.KanjiExp.ToString();
		HP.text = PlayerCharacter.Hitpoints.ToString ();
		// Fractions become percentages, so an Evasion of 0.125 reads 12.5%. The crit multiplier
		// shown is CritDamage plus 2, so 0.5 reads x2.5.
		Atk.text = PlayerCharacter.Damage.ToString ()+" (LS "+(PlayerCharacter.Recovery*100f).ToString("N1")+"%)";
		Defense.text = PlayerCharacter.Defense.ToString ()+" (Block "+(PlayerCharacter.Block*100f).ToString("0")+"%)";
		Eva.text = (PlayerCharacter.Evasion*100f).ToString("N1")+"%";
		Crit.text = (PlayerCharacter.CritChance*100f).ToString("N1")+"% (x"+(PlayerCharacter.CritDamage+2f).ToString("N1")+")";
		}
	}
}
