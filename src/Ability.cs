using UnityEngine;
using System.Collections;

/// <summary>
/// Please have the ability have the right name with the designated gameobject. 
/// </summary>

public class Ability : MonoBehaviour {
	/// <summary>
	/// The GameObject's name selects the behaviour in ManualUpdate. A name not listed there does
	/// nothing.
	/// </summary>
	[Header("Ability Stats - 0 Cooldown and Duration == Passive")]
	public float Cooldown;
	public float Duration;
	public ParticleSystem PSystem;

	[HideInInspector]
	public float CurrentDuration;
	[HideInInspector]
	public float CurrentCooldown;
	PlayerEntity PEntity;

	// Use this for initialization
	void Start () {
		PEntity = transform.parent.GetComponent<PlayerEntity> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LateUpdate(){
	}

	void UpdateRoninPassive(){
		// At half of max HP or below, crit chance and recovery are 1.5 times their base. With 100
		// max HP, this starts at 50.
		if (PEntity.ComputedHitpoints <= (PEntity.Hitpoints * 0.5f)) {
			PEntity.ComputedCritChance = PEntity.CritChance * 1.5f;
			PEntity.ComputedRecovery = PEntity.Recovery * 1.5f;
		} else {
			PEntity.ComputedCritChance = PEntity.CritChance;
			PEntity.ComputedRecovery = PEntity.Recovery;
		}
	}
	void UpdateSamuraiPassive(){
		PEntity.ComputedBlock = PEntity.Block + 0.1f;
	}
	void UpdateShinobiPassive(){
		if (BattleScreenMgt.instance != null) {
			// Combo adds flat damage, capped at twice WeaponLvl. With WeaponLvl 3 and combo 10,
			// damage is base + 6.
			PEntity.ComputedDamage = PEntity.Damage + Mathf.Clamp (BattleScreenMgt.instance.Combo, 0, PEntity.WeaponLvl * 2);
		}
	}
	void UpdateKannushiPassive(){
		// Each call clears at most one non-empty wrong label and disables its collider. It stops
		// at the first empty label, so once one is cleared, the calls of later frames remove no
		// more: one wrong option goes per question.
		if (PEntity.HPPercentile <= 0.5f && BattleScreenMgt.instance.CurrentlySelectedEnemy != null) {
			foreach (UILabel uil in BattleScreenMgt.instance.CurrentlySelectedEnemy.MeaningLabels) {
				if (uil.text != string.Empty) {
					if (uil != BattleScreenMgt.instance.CurrentlySelectedEnemy.CorrectLabel) {
						uil.text = string.Empty;
						uil.GetComponent<BoxCollider> ().enabled = false;
						break; // we only remove 1 entry
					}
				} else {
					break;
				}
			}
		}
	}
	void UpdateRoninActive(){
		if (CurrentDuration > 0) {
			// ronins get 50% boost in damage but lose all defense and evasion
			CurrentDuration -= Time.deltaTime;
			PEntity.ComputedDamage = PEntity.Damage * 1.5f;
			PEntity.ComputedDefense = 0;
			PEntity.ComputedEvasion = 0;
		}
	}
	void UpdateSamuraiActive(){
		if (CurrentDuration > 0 && BattleScreenMgt.instance != null && !BattleScreenMgt.instance.isGameOver) {
			// samurais triple their defense and regenerate hitpoints every frame
			CurrentDuration -= Time.deltaTime;
			PEntity.ComputedDefense = PEntity.Defense * 3.0f;
			// Heals 0.05% of max HP per frame, so the total healed depends on frame rate. With
			// 1000 HP this is 0.5 per frame, and the code here does not cap it at max HP.
			PEntity.ComputedHitpoints += 0.05f * (PEntity.Hitpoints/100.0f);
		}
	}
	void UpdateShinobiActive(){
		if (CurrentDuration > 0) {
			// shinobis gain perfect evasion and crit chance doubled
			CurrentDuration -= Time.deltaTime;
			PEntity.ComputedEvasion = 1.0f;
			PEntity.ComputedCritChance = PEntity.CritChance * 2;
		}
	}
	void UpdateKannushiActive(){
		if (CurrentDuration > 0) {
			// kannushis gain damage multiplier + recovery bonus and crit chance
			CurrentDuration -= Time.deltaTime;
			PEntity.ComputedDamage = PEntity.Damage * 5.0f;
			PEntity.ComputedCritChance = 0.25f;
			PEntity.ComputedRecovery = PEntity.Recovery + 0.15f;
		}
	}

	/// <summary>
	/// PEntity is fetched here as well, since this can be called before Start has run.
	/// </summary>
	public void ManualUpdate(){
		if (PEntity == null) {
			PEntity = transform.parent.GetComponent<PlayerEntity> ();
		}
		switch (this.name) {
		case "Ronin Passive":
			UpdateRoninPassive ();
			break;
		case "Samurai Passive":
			UpdateSamuraiPassive ();
			break;
		case "Shinobi Passive":
			UpdateShinobiPassive ();
			break;
		case "Kannushi Passive":
			UpdateKannushiPassive ();
			break;
		case "Mark of the Berserker":
			UpdateRoninActive ();
			break;
		case "Master Parry":
			UpdateSamuraiActive ();
			break;
		case "Shadow Form":
			UpdateShinobiActive ();
			break;
		case "Purifying Thunder":
			UpdateKannushiActive ();
			break;
		}
	}
	public void ActivateAbility(){
		CurrentDuration = Duration;
		StartCoroutine (StartCDChecker ());
	}
	IEnumerator StartCDChecker(){
		// The sound is chosen by the parent entity's name, not the ability's.
		switch(PEntity.name){
		case "Ronin":
			Audio_Mgt.instance.PlaySFX ("se_abilityronin");
			break;
		case "Samurai":
			Audio_Mgt.instance.PlaySFX ("se_abilitysamurai");
			break;
		case "Shinobi":
			Audio_Mgt.instance.PlaySFX ("se_abilityshinobi");
			break;
		case "Kannushi":
			Audio_Mgt.instance.PlaySFX ("se_abilitykyonshi");
			break;
		}

		PEntity.ActiveAbilityButton.isEnabled = false;
		// set psystem (for duration)
		PSystem.Play (true);
		PSystem.startLifetime = PSystem.startLifetime;
		ParticleSystem[] PSystems = PSystem.GetComponentsInChildren<ParticleSystem> (true);
		foreach (ParticleSystem P in PSystems) {
			// Child systems take the parent's start lifetime so that the whole effect matches.
			P.startLifetime = PSystem.startLifetime;
		}
		CurrentCooldown = Cooldown;
		while (CurrentCooldown > 0.0f) {
			CurrentCooldown -= Time.deltaTime;

			// Stats are reset once, when the duration runs out. The isPlaying check keeps the
			// reset from repeating on later ticks.
			if (CurrentDuration <= 0 && PSystem.isPlaying) {
				PEntity.ResetStats (false);
				PSystem.Stop ();
			}
			yield return new WaitForSeconds (Time.deltaTime);
		}
		PEntity.ActiveAbilityButton.isEnabled = true;
	}
	/// <summary>
	/// Ends the boosts as the end of the duration does. Setting the cooldown to 0 ends the running
	/// checker loop on its next tick, and that re-enables the button.
	/// </summary>
	public void StopAbility(){
		// Fetched here too, since a stage's start stops the ability before Start has run.
		transform.parent.GetComponent<PlayerEntity> ().ResetStats (false);
		PSystem.Stop ();
		PSystem.Clear ();
		CurrentDuration = 0;
		CurrentCooldown = 0;
	}
}
