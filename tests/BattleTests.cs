/*
 * Drives the game through the host's text commands, as a player would, and checks stage selection,
 * the review sheet, answering, enemy strikes, winning, the boss, death with retry, and battle
 * items. Each test starts from the Play base, which boots a fresh world with random seed 7 and a
 * new save folder. It then reaches a stage through NewGame or Stage and moves time forward with
 * "wait". Block, evasion, hit points and similar stats are set directly on the entities so that
 * hits land and the outcome is settled before the effect under test is asserted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : Play {
	[Fact]
	public void StageSelectOpensTheFreeStagesAndLoadsOneAtItsLevel() {
		NewGame("Ronin");
		Run("click Stage_Select");
		Assert.True(Find<UIButton>("stage1").isEnabled && Find<UIButton>("stage2").isEnabled);
		// Run returns the host's reply to the last command, so a disabled button is detected by
		// this text rather than by any change of screen.
		Assert.Equal("stage3 is disabled", Run("click stage3"));
		Assert.False(Find<UIButton>("stage4").isEnabled || Find<UIButton>("stage5").isEnabled);
		Run("key Escape");
		Assert.Equal("StatScreen", Application.loadedLevelName);
		Run("click Stage_Select", "click stage2");
		Assert.Equal("stage2", Application.loadedLevelName);
		// The stage decides the level. Stage2 is expected to load at JLPT level 4, and the pro
		// test below expects stage5 at level 1.
		Assert.Equal(4, KanjiLibrary.instance.CurrentJLPT);
		Assert.Equal("stage2", PlayerPrefs.GetString("SelectedStage"));
		Assert.Contains("music: Mountain Pass (volume 0.70)", Run("show"));
		Run("key Escape");
		Assert.Equal("StageSelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ProBuildOpensStagesThreeToFive() {
		NewGame("Ronin");
		Run("key Escape");
		// isPro is set between leaving the stat screen and opening stage select, and stage5 is
		// expected to be enabled after that.
		GlobalData.isPro = true;
		Run("click Start", "click Stage_Select");
		Assert.True(Find<UIButton>("stage5").isEnabled);
		Run("click stage5");
		Assert.Equal(1, KanjiLibrary.instance.CurrentJLPT);
		Assert.Equal(8, KanjiLibrary.instance.ActiveJLPT.Count);
	}

	[Fact]
	public void ReviewSheetShowsTheBatchWhileTheCameraWalksUntilTheCountdownStartsTheFight() {
		BattleScreenMgt b = Stage("Samurai", 1);
		string[] batch = KanjiLibrary.instance.CurrentKanjiGroup.Select(k => k.Kanji).ToArray();
		Assert.Equal(5, batch.Distinct().Count());
		string review = Text("Review_Text");
		foreach (string k in batch) Assert.Contains(k + " : [sub]", review);
		// The label markup is matched literally for one kanji. ReviewProbe is used because batches
		// are random and this kanji may not be in the current one.
		Assert.Contains("休 : [sub][ffffaa][/sub][b]rest[/b][sub]; [-][ffaaaa][/sub][b]rest[/b][sub]; [-][ffffaa]holiday; [-]", new ReviewProbe("休").Text);
		// A kanji with a concise sense but no word-class senses takes no ';' from another kanji.
		KanjiLibrary.instance.populateAllDB(new TextAsset("A\tア\tあ\ta\ta;a2\t\t\t\nB\tイ\tい\tb\tb;b2\t\t\t\nC\tウ\tう\tc\tc;c2\t\t\t\nD\tエ\tえ\td\td;d2\t\t\t\nE\tオ\tお\te\t\t\t\t"), 5);
		// Rows A to D each hold exactly one ';' in their fifth column and E's fifth column is
		// empty, so four ';' in the label means E's entry picked up none.
		b.ReviewSheetMgt.PopulateNewBatch();
		Assert.Equal(4, b.ReviewSheetMgt.ReviewLabel.text.Count(c => c == ';'));
		// The timer starts at 45. Tracing the waits: at 10 s the camera x is near -10, at 21 s it
		// is near 0, the sheet is still up at 44.5 s, and at 45.1 s it is gone and enemies exist.
		Assert.Equal("45", Text("Timer_Indicator"));
		Transform cam = GameObject.Find("Main Camera").transform;
		Run("wait 10");
		Assert.InRange(cam.position.x, -10.5f, -9.5f);
		Run("wait 11");
		Assert.InRange(cam.position.x, -1.5f, 0f);
		Run("wait 23.5");
		Assert.NotNull(GameObject.Find("ReviewSheet"));
		Run("wait 0.6");
		Assert.Null(GameObject.Find("ReviewSheet"));
		Assert.NotEmpty(b.EnemyCharacters);
	}

	/// <summary>The review sheet's text for a batch that holds the kanji.</summary>
	class ReviewProbe {
		public readonly string Text;
		public ReviewProbe(string kanji) {
			// Rebuilds the batch up to 200 times until it holds the kanji. If none does, Text
			// keeps the last batch and the caller's assertion fails.
			for (int i = 0; i < 200 && !KanjiLibrary.instance.CurrentKanjiGroup.Exists(k => k.Kanji == kanji); i++) BattleScreenMgt.instance.ReviewSheetMgt.PopulateNewBatch();
			Text = BattleScreenMgt.instance.ReviewSheetMgt.ReviewLabel.text;
		}
	}

	[Fact]
	public void RightAnswerAttacksAndScoresAWrongOneLetsTheEnemyStrike() {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review", "click Enemy1");
		EnemyHolder h = b.EnemyHolders[0];
		// Four distinct non-empty meanings are expected among the selected enemy's choices.
		Assert.Equal(4, h.MeaningLabels.Select(l => l.text).Where(t => t != "").Distinct().Count());
		Assert.NotEqual("", Text("Enemy1_FX_Reading"));
		// With no block or evasion and 1000 hit points, the right answer lands without killing the
		// enemy. That lets the test see Combo and the score reach 1 and the kanji change.
		h.EnemyEntity.ComputedBlock = h.EnemyEntity.ComputedEvasion = 0;
		h.EnemyEntity.Hitpoints = h.EnemyEntity.ComputedHitpoints = 1000;
		string kanji = h.KanjiLabel.text;
		// The 0.6 s wait lets the attack play out before the checks; Answer in Play uses the same
		// wait.
		Run("click " + h.CorrectLabel.name, "wait 0.6");
		Assert.Equal(1, b.Combo);
		Assert.Equal(1, GlobalData.KanjiScores.Single(s => s.Kanji == kanji).Score);
		Assert.True(h.EnemyEntity.ComputedHitpoints < 1000);
		Assert.NotEqual(kanji, h.KanjiLabel.text);
		Assert.Contains(h.KanjiLabel.text, b.KanjiUsed);

		PlayerEntity p = b.PlayerCharacter;
		p.ComputedBlock = p.ComputedEvasion = 0;
		KanjiLibrary.AddKanji(h.KanjiLabel.text);
		string second = h.KanjiLabel.text;
		// A wrong answer is expected to reset Combo, keep the same kanji, add no score entry for
		// it, and let the enemy hurt the player.
		Run("click Enemy1", "click " + h.MeaningLabels.First(l => l != h.CorrectLabel).name, "wait 0.6");
		Assert.Equal(0, b.Combo);
		Assert.DoesNotContain(GlobalData.KanjiScores, s => s.Kanji == second);
		Assert.True(p.ComputedHitpoints < 100);
		Assert.Equal(second, h.KanjiLabel.text);
	}

	[Fact]
	public void EnemiesStrikeOnTheirTimersAndTheBarsFollowTheFight() {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review");
		PlayerEntity p = b.PlayerCharacter;
		EnemyEntity e = b.EnemyHolders[0].EnemyEntity;
		// Block and evasion of -1, applied through ResetStats(false), make every strike land. The
		// first enemy strike is expected between Action_Time - 0.5 and Action_Time + 0.5 seconds.
		p.Block = p.Evasion = -1;
		p.ResetStats(false);
		e.ComputedBlock = e.ComputedEvasion = -1;
		Run("wait " + (e.Action_Time - 0.5f));
		Assert.Equal(100f, p.ComputedHitpoints);
		Run("wait 1");
		Assert.True(p.ComputedHitpoints < 100);
		Assert.StartsWith("-", Text("PEntity_Handler_Reading"));
		Assert.Equal(p.ComputedHitpoints.ToString("0") + "/100", Text("Player_HP"));
		// Bar fill is current over maximum hit points, compared to three decimals; for example, 88
		// hit points give 0.880.
		Assert.Equal(p.ComputedHitpoints / 100f, Find<UISprite>("Player_HPBar").fillAmount, 3);

		e.Hitpoints = e.ComputedHitpoints = 1000;
		Answer(true);
		Assert.Equal(e.ComputedHitpoints.ToString("0") + "/1000", Text("Enemy1_HP"));
		Assert.Equal(e.ComputedHitpoints / 1000f, Find<UISprite>("Enemy1_HPBar").fillAmount, 3);
		Assert.InRange(Find<UISprite>("Enemy1_ActionBar").fillAmount, 0.9f, 1f);
	}

	[Fact]
	public void WinningAFightGivesGoldSavesAndBringsTheReviewBack() {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review");
		// The expected saved gold is 50 plus each enemy's Gold; for example, enemies worth 10 and
		// 15 give 75.
		int gold = 50 + b.EnemyCharacters.Sum(e => e.Gold);
		foreach (EnemyEntity e in b.EnemyCharacters) { e.ComputedBlock = e.ComputedEvasion = -1; e.ComputedHitpoints = 30; }
		b.PlayerCharacter.CritChance = -1;
		// Answers right up to 30 times, stopping once every holder's EnemyEntity is null. With no
		// critical hits and 30 hit points per enemy, every enemy falls within that count.
		for (int i = 0; i < 30 && b.EnemyHolders.Any(h => h.EnemyEntity != null); i++) Answer(true);
		Assert.Equal(gold, PlayerPrefs.GetInt("Gold"));
		Assert.Contains("sounds: se_attackronin", Run("show"));
		Run("wait 2.5");
		Assert.Empty(b.EnemyCharacters);
		Assert.Equal(1, b.Tenacity);
		Assert.NotNull(GameObject.Find("ReviewSheet"));
	}

	[Fact]
	public void BossComesAfterTwelveWinsAtN5WithItsMusicAndCountsATrophy() {
		BattleScreenMgt b = Stage("Ronin", 1);
		// Tenacity 11 is expected to give an ordinary fight and 12 a boss. ClearEncounter and a
		// short wait come in between so Close_Review can be clicked again.
		b.Tenacity = 11;
		Run("click Close_Review");
		Assert.False(b.isBoss);
		b.ClearEncounter();
		Run("wait 0.1");
		b.Tenacity = 12;
		Run("click Close_Review");
		EnemyEntity boss = b.EnemyHolders[0].EnemyEntity;
		Assert.True(b.isBoss && boss.isBoss);
		Assert.Single(b.EnemyCharacters);
		Assert.Contains("music: Boss Fight 1", Run("show"));
		Assert.Contains(KanjiLibrary.instance.DB5, k => k.Kanji == b.EnemyHolders[0].KanjiLabel.text);
		boss.ComputedHitpoints = 1;
		boss.ComputedBlock = boss.ComputedEvasion = -1;
		Answer(true);
		// Killing the boss is expected to add one to N5BD, set ClearStage and zero Tenacity. It is
		// also expected to offer RetryWindow after 2 s, whose Retry returns to the review sheet
		// with the stage music.
		Assert.Equal(1, PlayerPrefs.GetInt("N5BD"));
		Assert.True(b.ClearStage);
		Assert.Equal(0, b.Tenacity);
		Run("wait 2");
		Assert.NotNull(GameObject.Find("RetryWindow"));
		Run("click Retry", "wait 0.1");
		Assert.NotNull(GameObject.Find("ReviewSheet"));
		Assert.Contains("music: Bamboo Forest (volume 0.70)", Run("show"));
	}

	[Fact]
	public void N1BossIsGatedUntilTheLevelIsMastered() {
		NewGame("Ronin");
		Run("key Escape");
		GlobalData.isPro = true;
		Run("click Start", "click Stage_Select", "click stage5");
		// At Tenacity 60 on stage5, closing the review is expected to send the player back to
		// stage select instead of starting a fight.
		BattleScreenMgt.instance.Tenacity = 60;
		Run("click Close_Review");
		Assert.Equal("StageSelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void DeathEndsTheFightAndRetryReloadsTheSavedFighter() {
		BattleScreenMgt b = Stage("Ronin", 1);
		b.Tenacity = 5;
		b.Combo = 3;
		Run("click Close_Review");
		// Zero hit points are expected to end the fight on the next step. Tenacity and Combo both
		// drop to zero, the death sound and animation flag are set, and the first enemy's collider
		// is turned off.
		b.PlayerCharacter.ComputedHitpoints = 0;
		Run("wait 0.1");
		Assert.True(b.isGameOver);
		Assert.Equal(0, b.Tenacity + b.Combo);
		Assert.Contains("sounds: se_deathplayer", Run("show"));
		Assert.True(b.PlayerCharacter.ModelReference.GetBool("isDead"));
		Assert.False(b.EnemyHolders[0].Collider.enabled);
		// The retry window is expected to be absent at 4.5 s and clickable by 5 s; after the
		// second death the test waits 5.1 s before clicking StageSelect.
		Run("wait 4.5");
		Assert.Contains("music: none", Run("show"));
		Assert.Null(GameObject.Find("RetryWindow"));
		Run("wait 0.5", "click Retry");
		Assert.Equal(100f, b.PlayerCharacter.ComputedHitpoints);
		Assert.False(b.isGameOver);
		Assert.NotNull(GameObject.Find("ReviewSheet"));
		Run("click Close_Review");
		b.PlayerCharacter.ComputedHitpoints = 0;
		Run("wait 5.1", "click StageSelect", "wait 0.1");
		Assert.Equal("StageSelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ItemsHealAnswerRerollAndEscapeInBattle() {
		NewGame("Ronin");
		// Each item count is set to 1 in PlayerPrefs before the stage loads; the item buttons are
		// expected only once the review sheet is closed.
		foreach (string item in new[] { "LifeVial", "JadeStone", "GlidedScope", "TeleTalism" }) PlayerPrefs.SetInt(item, 1);
		Run("key Escape", "click Start", "click Stage_Select", "click stage1");
		BattleScreenMgt b = BattleScreenMgt.instance;
		PlayerEntity p = b.PlayerCharacter;
		Assert.Equal("no active object LifeVial_Btn", Run("click LifeVial_Btn"));
		Run("click Close_Review");
		p.Evasion = 1;
		p.ResetStats(false);
		p.ComputedHitpoints = 20;
		// From 20 hit points, the vial is expected to give about 48 to 52 within 2.5 s and to
		// reach 100 by 5.5 s, with its button disabled meanwhile.
		Run("click LifeVial_Btn", "wait 2.5");
		Assert.InRange(p.ComputedHitpoints, 68f, 72f);
		Assert.Equal("LifeVial_Btn is disabled", Run("click LifeVial_Btn"));
		Run("wait 3");
		Assert.Equal(100f, p.ComputedHitpoints);

		// The scope is expected to swap the enemy's kanji for the first of the current group and
		// close that enemy's choices.
		Run("click Enemy1", "click GlideScope_Btn");
		EnemyHolder h = b.EnemyHolders[0];
		Assert.Equal(KanjiLibrary.instance.CurrentKanjiGroup[0].Kanji, h.KanjiLabel.text);
		Assert.Null(GameObject.Find("Enemy1_Choices"));
		Run("click Enemy1");
		string meaning = h.CorrectLabel.text;
		// The jade stone is expected to defeat the selected enemy, show its meaning on both labels
		// and bring its count to 0.
		Run("click JadeStone_Btn");
		Assert.Null(h.EnemyEntity);
		Assert.Equal("-" + meaning, Text("Enemy1_FX_Reading"));
		Assert.Equal(meaning, Text("Enemy1_Answer"));
		Assert.Equal("0", Text("JadeStone_Btn_Label"));

		float hp = p.ComputedHitpoints;
		Run("click TeleTalism_Btn");
		// The talisman is expected to take a quarter of the current hit points (for example, 80
		// becomes 60), then end the fight after about 2 s, with its saved count at 0.
		Assert.Equal(hp * 0.75f, p.ComputedHitpoints, 1);
		Run("wait 2.1");
		Assert.Empty(b.EnemyCharacters);
		Assert.NotNull(GameObject.Find("ReviewSheet"));
		Assert.Equal(0, PlayerPrefs.GetInt("TeleTalism"));
	}
}
