/*
 * Drives an enemy in battle: Update counts down an action timer and, while the player lives and
 * the enemy is not in its last stand, starts TriggerAttackAnim, which resets the timer, calls
 * Attack on the player and plays the hit effects. Attack rolls block, evasion and crit against the
 * player's Computed stats and returns the text shown for the hit. KillSelf runs a two-second death
 * sequence before removal, while KillSelfSp removes the enemy at once.
 */
using UnityEngine;
using System.Collections;

public class EnemyEntity : BaseEntity {
	[HideInInspector]
	public EnemyHolder EHolder;
	public bool isBoss;
	[HideInInspector]
	public bool isLaststand;
	[HideInInspector]
	public float CurrentAction_Time;

	public bool dieAnimPlaying;
	[Header("Enemy Stats")]
	public float Action_Time = 5.0f;

	public string Attack(GameObject Target, bool ignoreDef=false){
		PlayerEntity TargetedPlayer = Target.GetComponent<PlayerEntity> ();
		if (TargetedPlayer != null) {
			int RandomChance = Random.Range (0, 100);
			Audio_Mgt.instance.PlaySFX ("se_attackmonster");
			// Each roll is an int from 0 to 99, so a stat of 0.1 stops the hit on rolls 0 to 9, a
			// 10% chance; block is rolled before evasion.
			if (RandomChance - (TargetedPlayer.ComputedBlock * 100) >= 0) {
				RandomChance = Random.Range (0, 100);
				if (RandomChance - (TargetedPlayer.ComputedEvasion * 100) >= 0) {
					float computeDMG = ComputedDamage;

					RandomChance = Random.Range (0, 100);
					bool isCrit = false;

					if(RandomChance < (ComputedCritChance * 100)){
						// Example: damage 10 with CritDamage 0.5 becomes 10 × 2.5 = 25.
						computeDMG *= (2.0f + ComputedCritDamage);
						isCrit = true;
					}
					if (!ignoreDef) {
						computeDMG -= TargetedPlayer.ComputedDefense;
					}
					// Only for enemies slower than 6 seconds, damage under 5 × (6 − CurrentJLPT)
					// is raised to at least a random int in [6 − CurrentJLPT, 5 × (6 −
					// CurrentJLPT)); at level 5 a hit of 0 becomes 1 to 4.
					if (Action_Time > 6.0f && computeDMG < (5 * (6 - KanjiLibrary.instance.CurrentJLPT))) {
						computeDMG = Mathf.Max (computeDMG, Random.Range((1 * (6 - KanjiLibrary.instance.CurrentJLPT)), 5 * (6 - KanjiLibrary.instance.CurrentJLPT)));
					}
					TargetedPlayer.ComputedHitpoints -= computeDMG;
					// recovery
					if (isBoss) {
						ComputedHitpoints += (computeDMG * ComputedRecovery);
						ComputedHitpoints = Mathf.Clamp (ComputedHitpoints, 0.0f, Hitpoints);
					}
					if (TargetedPlayer.ComputedHitpoints <= 0) {
						TargetedPlayer.ComputedHitpoints = 0;
					}
					if (isCrit) {
						return computeDMG.ToString ("0") + "!";
					} else {
						return computeDMG.ToString ("0");
					}
				} else {
					return "Evaded";
				}
			} else {
				return "Blocked";
			}
		} else {
			return "Error";
		}
	}
	/// <summary>
	/// Updates the progress display right away, without waiting for the death sequence to end.
	/// </summary>
	public void KillSelf(){
		StartCoroutine (DoLastStand ());
		BattleUI.instance.UpdateJLPTProgress ();
	}
	public void KillSelfSp(){
		BattleScreenMgt.instance.EnemyCharacters.Remove (this);
		Object.Destroy (this.gameObject);
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
		if (BattleScreenMgt.instance.PlayerCharacter.ComputedHitpoints > 0) {
			if (!isLaststand) {
				// TriggerAttackAnim resets the timer on its first step, so only one attack starts
				// per countdown.
				if (CurrentAction_Time <= 0) {
					StartCoroutine (TriggerAttackAnim ());
				} else {
					CurrentAction_Time -= Time.deltaTime;
				}
			}
		}
	}

	private IEnumerator TriggerAttackAnim(){
		CurrentAction_Time = Action_Time;
		string tmp = string.Empty;
		// Enemies with an action time of 6 seconds or less ignore the player's defense.
		if (Action_Time <= 6.0f) {
			tmp = Attack (BattleScreenMgt.instance.PlayerCharacter.gameObject, true);
		} else {
			tmp = Attack (BattleScreenMgt.instance.PlayerCharacter.gameObject);
		}
		GameObject.Find ("PEntity_Handler").GetComponent<FX_Handler> ().Trigger_FX ("-" + tmp);
		EHolder.TweenAttackAnim ();
		yield return new WaitForSeconds (0.1f);
		EHolder.TweenIdleAnim ();
		BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool ("isHit", true);
		while(BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool ("isHit")){
			yield return new WaitForSeconds (Time.deltaTime);
		}

	}
	private IEnumerator DoLastStand(){
		// load sfx
		Audio_Mgt.instance.PlaySFX ("se_deathmonster");

		// load animation
		isLaststand = true;
		GetComponent<TweenColor> ().PlayForward ();
		yield return new WaitForSeconds (2.0f);

		BattleScreenMgt.instance.EnemyCharacters.Remove(this);
		// A boss keeps its object and opens the retry window instead of being destroyed.
		if (isBoss) {
			BattleScreenMgt.instance.RetryWindow.SetActive (true);
		} else {
			Object.Destroy (this.gameObject);
		}
	}
}
