/*
 * Holds a unit's base combat stats beside working Computed copies that other code changes and
 * reads during battle, and converts the base stats to and from a serializable StatsData snapshot.
 * Start seeds each Computed field from its base value, and Update keeps HPPercentile as current
 * over maximum hitpoints.
 */
using UnityEngine;
[System.Serializable]
public class StatsData{
	public float Block;
	public float CritChance;
	public float CritDamage;
	public float Damage;
	public float Defense;
	public float Evasion;
	public float Hitpoints;
	public float Recovery;
}
public class BaseEntity : MonoBehaviour {
	[Header("Unit Stats")]
	public float Block;
	public float CritChance;
	public float CritDamage;
	public float Damage;
	public float Defense;
	public float Evasion;		
	public float Hitpoints;		
	public float Recovery;
	public int Gold;
	[HideInInspector]
	public float HPPercentile;
	[HideInInspector]
	public float ComputedBlock;
	[HideInInspector]
	public float ComputedCritChance;
	[HideInInspector]
	public float ComputedCritDamage;
	[HideInInspector]
	public float ComputedDamage;
	[HideInInspector]
	public float ComputedDefense;
	[HideInInspector]
	public float ComputedEvasion;
	[HideInInspector]
	public float ComputedHitpoints;
	[HideInInspector]
	public float ComputedRecovery;
	// Use this for initialization
	public virtual void Start () {
		ComputedBlock = Block;
		ComputedCritChance = CritChance;
		ComputedCritDamage = CritDamage;
		ComputedDamage = Damage;
		ComputedDefense = Defense;
		ComputedEvasion = Evasion;
		ComputedHitpoints = Hitpoints;
		ComputedRecovery = Recovery;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Example: 30 of 120 hitpoints gives 0.25; being a float division, a zero Hitpoints gives
		// infinity or NaN, not an exception.
		HPPercentile = ComputedHitpoints / Hitpoints;
	}
	/// <summary>
	/// Copies only the eight base stats; Gold and all Computed values are left out.
	/// </summary>
	public StatsData RecordStats(){
		return new StatsData () {
			Block = this.Block,
			CritChance = this.CritChance,
			CritDamage = this.CritDamage,
			Damage = this.Damage,
			Defense = this.Defense,
			Evasion = this.Evasion,
			Hitpoints = this.Hitpoints,
			Recovery = this.Recovery
		};
	}
	/// <summary>
	/// Overwrites the base stats only; the Computed copies keep their old values until something
	/// copies base into them again, as Start does.
	/// </summary>
	public void ApplyStats(StatsData stats){
		Block = stats.Block;
		CritChance = stats.CritChance;
		CritDamage = stats.CritDamage;
		Damage = stats.Damage;
		Defense = stats.Defense;
		Evasion = stats.Evasion;
		Hitpoints = stats.Hitpoints;
		Recovery = stats.Recovery;
		Debug.Log ("Stats applied!");
	}
}
