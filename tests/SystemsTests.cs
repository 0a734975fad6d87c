/*
 * Runs whole systems over game time: the fighter's active ability and passives, kanji points saved
 * and reloaded, the stage progress bar, music fading and animator flags. Waits advance the clock,
 * and Switch lets one fact visit several classes in the same stage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SystemsTests : Play {
	[Fact]
	public void ActiveAbilityBuffsForItsDurationThenCoolsDown() {
		BattleScreenMgt b = Stage("Ronin", 1);
		PlayerEntity p = b.PlayerCharacter;
		Assert.DoesNotContain("Abl_Btn", Run("show"));
		// The Ronin ability trades its 3 defense for 6 extra damage for ten seconds, and the
		// button stays off until about 30 seconds after the click.
		Run("click Close_Review", "click Abl_Btn");
		Assert.Contains("sounds: se_abilityronin", Run("show"));
		Assert.True(p.ActiveAbl.PSystem.isPlaying && p.ActiveAbl.PSystem.GetComponentsInChildren<ParticleSystem>()[1].isPlaying);
		Assert.False(Find<UIButton>("Abl_Btn").isEnabled);
		Assert.Equal(18f, p.ComputedDamage);
		Assert.Equal(0f, p.ComputedDefense);
		Run("wait 10.1");
		Assert.False(p.ActiveAbl.PSystem.isPlaying);
		Assert.Equal(12f, p.ComputedDamage);
		Assert.Equal(3f, p.ComputedDefense);
		Run("wait 19.5");
		Assert.False(Find<UIButton>("Abl_Btn").isEnabled);
		Run("wait 0.5");
		Assert.True(Find<UIButton>("Abl_Btn").isEnabled);

		// A fight that ends inside the duration ends the boosts with it.
		Run("click Abl_Btn");
		foreach (EnemyHolder h in b.EnemyHolders) if (h.EnemyEntity != null) h.EnemyEntity.ComputedHitpoints = 1;
		while (b.EnemyHolders.Any(h => h.EnemyEntity != null)) Answer(true);
		Run("wait 2.1");
		Assert.Equal(12f, p.ComputedDamage);
		Assert.Equal(3f, p.ComputedDefense);
		Assert.Equal("no active object Abl_Btn", Run("click Abl_Btn"));
	}

	[Fact]
	public void PassivesFollowHpComboAndTheSelectedEnemy() {
		BattleScreenMgt b = Stage("Ronin", 1);
		// Each passive is checked at its trigger. Ronin gains crit at half health and Samurai
		// gains block. For Shinobi, a combo of 10 adds 2 damage. Kannushi, at half health with an
		// enemy selected, thins that enemy's choices to three.
		b.PlayerCharacter.ComputedHitpoints = 50;
		Run("wait 0.05");
		Assert.Equal(0.15f, b.PlayerCharacter.ComputedCritChance, 3);

		b = Switch("Samurai");
		Assert.Equal(0.15f, b.PlayerCharacter.ComputedBlock, 3);

		b = Switch("Shinobi");
		b.Combo = 10;
		Run("wait 0.05");
		Assert.Equal(12f + 2 * 1, b.PlayerCharacter.ComputedDamage);

		b = Switch("Kannushi");
		Run("click Close_Review", "click Enemy1");
		EnemyHolder h = b.EnemyHolders[0];
		b.PlayerCharacter.ComputedHitpoints = 50;
		Run("wait 0.2");
		Assert.Equal(3, h.MeaningLabels.Count(l => l.text != ""));
		Assert.NotEqual("", h.CorrectLabel.text);
	}

	/// <summary>Back to stage select, and into stage1 again with another saved class.</summary>
	BattleScreenMgt Switch(string fighter) {
		Run("key Escape");
		// The class is changed in prefs before stage1 is entered again, so the stage loads the new
		// fighter.
		PlayerPrefs.SetString("Class", fighter);
		Run("click stage1", "wait 0.05");
		return BattleScreenMgt.instance;
	}

	[Fact]
	public void KanjiPointsAreSavedPerLevelAndReadBackOnTheNextStart() {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review");
		// One right answer saves the kanji with 1 point under the level 5 key; after Restart the
		// scores stay empty until Start reads them back.
		Answer(true);
		string kanji = GlobalData.KanjiScores.Single().Kanji;
		Assert.Equal(kanji + "1", PlayerPrefs.GetString("PlayerKanjis5"));
		Assert.Equal(1, GlobalData.KanjiExp);
		Restart();
		Assert.Empty(GlobalData.KanjiScores);
		Run("click Start");
		Assert.Contains(GlobalData.KanjiScores, s => s.Kanji == kanji && s.Score == 1 && s.KLevel == 5);
		Assert.StartsWith("1. " + kanji + "[sub] - 1 point", Find<StatScreenMgt>("StatScreenMgt").lbox.UITextListInstance5.paragraphs[0]);
	}

	[Fact]
	public void ProgressBarIsTheShareOfTheLevelWithFivePoints() {
		NewGame("Ronin");
		// Three of the level's twelve kanji have at least 5 points, so the bar is 3/12 = 0.25;
		// raising 水 from 4 to 5 makes it 4/12 and rewrites its saved entry.
		PlayerPrefs.SetString("PlayerKanjis5", "日5,月5,火9,水4");
		Run("click Stage_Select", "click stage1");
		Assert.Equal(0.25f, Find<UISprite>("JLPT_Progress").fillAmount, 3);
		KanjiLibrary.AddKanji("水");
		BattleUI.instance.UpdateJLPTProgress();
		Assert.Equal(4 / 12f, Find<UISprite>("JLPT_Progress").fillAmount, 3);
		Assert.Equal("日5,月5,火9,水5", PlayerPrefs.GetString("PlayerKanjis5"));
	}

	[Fact]
	public void MusicKeepsPlayingWhenAskedAgainAndFadesOutOnStop() {
		NewGame("Ronin");
		Audio_Mgt audio = Audio_Mgt.instance;
		audio.BGM_Source.volume = 0.3f;
		// Asking for the track already playing leaves its volume alone, while ForcePlayBgm
		// restarts it at 0.7; StopBGM fades, so half a second later the volume is between 0.1 and
		// 0.3.
		audio.PlayBGM("Main Menu");
		Assert.Equal(0.3f, audio.BGM_Source.volume);
		audio.ForcePlayBgm("Main Menu");
		Assert.Equal(0.7f, audio.BGM_Source.volume);
		audio.StopBGM();
		Run("wait 0.5");
		Assert.InRange(audio.BGM_Source.volume, 0.1f, 0.3f);
		audio.PlayBGM("Bamboo Forest");
		Run("wait 1");
		Assert.Contains("music: Bamboo Forest (volume 0.70)", Run("show"));
		audio.StopBGM();
		Run("wait 1");
		Assert.Contains("music: none", Run("show"));
		audio.PlaySFX("se_deathmonster");
		Assert.Contains("sounds: se_deathmonster", Run("show"));
	}

	[Fact]
	public void AnimationFlagsAreSetByTheFightAndClearedWhenTheirStateEnds() {
		BattleScreenMgt b = Stage("Shinobi", 1);
		Animator model = b.PlayerCharacter.ModelReference;
		Assert.True(model.GetBool("isRunning"));
		Run("click Close_Review");
		Assert.False(model.GetBool("isRunning"));
		b.EnemyHolders[0].EnemyEntity.Hitpoints = b.EnemyHolders[0].EnemyEntity.ComputedHitpoints = 1000;
		// A right answer sets the class flag and a wrong one sets isHit; each flag clears once its
		// animation state ends.
		Run("click Enemy1", "click " + b.EnemyHolders[0].CorrectLabel.name);
		Assert.True(model.GetBool("isShinobi"));
		Run("wait 0.5");
		Assert.False(model.GetBool("isShinobi"));
		Run("click Enemy1", "click " + b.EnemyHolders[0].MeaningLabels.First(l => l != b.EnemyHolders[0].CorrectLabel).name, "wait 0.15");
		Assert.True(model.GetBool("isHit"));
		Run("wait 0.4");
		Assert.False(model.GetBool("isHit"));
	}
}
