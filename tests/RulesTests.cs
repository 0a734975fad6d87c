/*
 * Checks combat and kanji rules in a running game. Each fact pins computed stats so that random
 * rolls have fixed outcomes. It then asserts the strings Attack returns, the parsed kanji rows,
 * romaji output, saved score strings and the review choices. Fight is the shared setup for the two
 * attack facts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : Play {
	/// <summary>
	/// The enemy gets 1000 hitpoints and no defense, so hits land unreduced and never kill it; a
	/// crit chance of -1 keeps crits off until a fact sets it to 1.
	/// </summary>
	BattleScreenMgt Fight(out PlayerEntity p, out EnemyEntity e) {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review");
		p = b.PlayerCharacter;
		e = b.EnemyHolders[0].EnemyEntity;
		e.Hitpoints = e.ComputedHitpoints = 1000;
		e.ComputedDefense = 0;
		p.ComputedCritChance = -1;
		return b;
	}

	[Fact]
	public void PlayerAttackRollsBlockEvasionCritAndTheDamageFloor() {
		PlayerEntity p; EnemyEntity e;
		Fight(out p, out e);
		e.ComputedBlock = 1;
		Assert.Equal("Blocked", p.Attack(e.gameObject));
		e.ComputedBlock = 0;
		e.ComputedEvasion = 1;
		Assert.Equal("Evaded", p.Attack(e.gameObject));
		p.WeaponLvl = 50;
		// With no crit and zero defense the hit is 12, so 1000 - 12 = 988.
		Assert.Equal("12", p.Attack(e.gameObject));
		Assert.Equal(988f, e.ComputedHitpoints);

		p.ComputedCritChance = 1;
		p.ComputedCritDamage = 0.5f;
		Assert.Equal("30!", p.Attack(e.gameObject));

		p.ComputedCritChance = -1;
		// Defense 40 dwarfs the hit, so damage falls to a random floor of 1 to 4; sixty tries see
		// all four values, and recovery heals the player from 50 to exactly 100.
		e.ComputedDefense = 40;
		p.ComputedHitpoints = 50;
		p.ComputedRecovery = 0.5f;
		HashSet<string> floors = new HashSet<string>();
		for (int i = 0; i < 60; i++) floors.Add(p.Attack(e.gameObject));
		Assert.Equal(new[] { "1", "2", "3", "4" }, floors.OrderBy(x => x));
		Assert.Equal(100f, p.ComputedHitpoints);
		Assert.Equal("Error", p.Attack(p.gameObject));
	}

	[Fact]
	public void EnemyAttackIgnoresDefenseWhenFastHasAFloorWhenSlowAndBossesHeal() {
		PlayerEntity p; EnemyEntity e;
		Fight(out p, out e);
		p.ComputedBlock = 1;
		Assert.Equal("Blocked", e.Attack(p.gameObject));
		p.ComputedBlock = 0;
		p.ComputedEvasion = 1;
		Assert.Equal("Evaded", e.Attack(p.gameObject));
		p.ComputedEvasion = -1;
		p.ComputedDefense = 4;
		e.ComputedCritChance = -1;
		e.ComputedDamage = 10;
		p.ComputedHitpoints = 100;
		// Passing true skips defense, so all 10 lands; at Action_Time 5 defense applies, 10 - 4 =
		// 6, leaving 100 - 10 - 6 = 84.
		Assert.Equal("10", e.Attack(p.gameObject, true));
		e.Action_Time = 5;
		Assert.Equal("6", e.Attack(p.gameObject));
		Assert.Equal(84f, p.ComputedHitpoints);

		e.Action_Time = 8;
		e.ComputedDamage = 1;
		HashSet<string> floors = new HashSet<string>();
		for (int i = 0; i < 60; i++) { p.ComputedHitpoints = 100; floors.Add(e.Attack(p.gameObject)); }
		Assert.Equal(new[] { "1", "2", "3", "4" }, floors.OrderBy(x => x));

		// The boss crit of 56 leaves the player at 44, and the boss's recovery lifts it from 990
		// no higher than 1000.
		e.isBoss = true;
		e.ComputedDamage = 24;
		e.ComputedCritChance = 1;
		e.ComputedCritDamage = 0.5f;
		e.ComputedRecovery = 0.5f;
		e.ComputedHitpoints = 990;
		p.ComputedHitpoints = 100;
		Assert.Equal("56!", e.Attack(p.gameObject));
		Assert.Equal(1000f, e.ComputedHitpoints);
		Assert.Equal(44f, p.ComputedHitpoints);
		// The player's hitpoints stop at 0, not below.
		p.ComputedHitpoints = 10;
		e.Attack(p.gameObject);
		Assert.Equal(0f, p.ComputedHitpoints);
	}

	[Fact]
	public void KanjiRowsOfThreeAndEightColumnsAndTheirJoinedSenses() {
		NewGame("Ronin");
		KanjiLibrary lib = KanjiLibrary.instance;
		// Rows are tab separated, with three columns or eight; the longer row joins its two
		// readings with ・ and takes Nouns from its fourth column.
		lib.populateAllDB(new TextAsset("A\tア\ta; b\nB\tビ\tび\tx;y\tx;y;\tz\t\tx;"), 3);
		KanjiData a = lib.DB3[0], b = lib.DB3[1];
		Assert.Equal("ア", a.Reading);
		Assert.Equal("a; b", a.Meaning);
		Assert.Equal(new[] { "a", "b" }, a.ConvertedMeaning);
		Assert.Equal("", a.Concise);
		Assert.Equal("ビ・び", b.Reading);
		Assert.Equal("x;y;z;x", b.Meaning);
		Assert.Equal(new[] { "x", "y" }, b.ConvertedMeaning);
		Assert.Equal("x;y", b.Nouns);
		// EncolorBB trims the word and tags a known sense with a colour chosen per sense, closing
		// and reopening sub tags when the flag is set; an unknown word comes back as given.
		Assert.Equal("[ffaaaa]z[-]", KanjiLibrary.EncolorBB(b, " z "));
		Assert.Equal("[/sub][ffffaa]x[-][sub]", KanjiLibrary.EncolorBB(b, "x", true));
		Assert.Equal("q", KanjiLibrary.EncolorBB(b, "q"));
	}

	[Fact]
	public void RomajiDoublesAfterSmallTsuBoldsKatakanaAndDropsUnknownKana() {
		NewGame("Ronin");
		KanjiLibrary lib = KanjiLibrary.instance;
		// A small tsu doubles the next consonant and katakana is bolded per syllable; a trailing
		// small tsu or ー adds nothing.
		Assert.Equal("gakkou", lib.ConvertToRomaji("がっこう"));
		Assert.Equal("[b]ki[/b][b]tto[/b]", lib.ConvertToRomaji("キット"));
		Assert.Equal("[b]ka[/b]", lib.ConvertToRomaji("カッ"));
		Assert.Equal("ta.", lib.ConvertToRomaji("たー。"));
	}

	[Fact]
	public void ScoreStringIsReplacedOrAppendedAndReadBackWithDashesAsZero() {
		// Each level key holds kanji plus score, comma separated; -1 reads back as 0, and only 火
		// has the 5 points that PerStageScore counts.
		PlayerPrefs.SetString("PlayerKanjis5", "日3,月-1,火7");
		KanjiLibrary.LoadUpScores();
		Assert.Equal(new[] { 3, 0, 7 }, GlobalData.KanjiScores.Select(s => s.Score));
		Assert.Equal(1, GlobalData.PerStageScore["JLPT5"]);
		GlobalData.KanjiScores[0].Score = 4;
		// An existing kanji is replaced in place, a new one is appended, and a level 4 kanji is
		// saved under its own key, so reloading gives the three old entries plus two.
		GlobalData.KanjiScores[0].SaveToPlayerPrefs();
		new KanjiScore { Kanji = "水", KLevel = 5, Score = 1 }.SaveToPlayerPrefs();
		new KanjiScore { Kanji = "会", KLevel = 4, Score = 2 }.SaveToPlayerPrefs();
		Assert.Equal("日4,月-1,火7,水1", PlayerPrefs.GetString("PlayerKanjis5"));
		Assert.Equal("会2", PlayerPrefs.GetString("PlayerKanjis4"));
		KanjiLibrary.LoadUpScores();
		Assert.Equal(5, GlobalData.KanjiScores.Count);
	}

	[Fact]
	public void ReviewBatchForcesTheUnlearnedKanjiInOnceNinetyPercentAreLearned() {
		NewGame("Ronin");
		// Eleven of the level's twelve kanji learned is over ninety percent, so each random batch
		// of five distinct kanji must open with the unlearned 大.
		PlayerPrefs.SetString("PlayerKanjis5", "日5,月5,火5,水5,木5,金5,山5,川5,人5,休5,食5");
		Run("click Stage_Select", "click stage1");
		for (int i = 0; i < 10; i++) {
			BattleScreenMgt.instance.ReviewSheetMgt.PopulateNewBatch();
			Assert.Equal("大", KanjiLibrary.instance.CurrentKanjiGroup[0].Kanji);
			Assert.Equal(5, KanjiLibrary.instance.CurrentKanjiGroup.Select(k => k.Kanji).Distinct().Count());
		}
	}

	[Fact]
	public void WrongChoicesDrawFromEveryKanjiOfTheLevelAndEverySense() {
		BattleScreenMgt b = Stage("Ronin", 1);
		Run("click Close_Review");
		EnemyHolder h = b.EnemyHolders[0];
		KanjiData kanji = KanjiLibrary.instance.CurrentKanjiGroup.First(k => k.Kanji != "大" && k.Kanji != "日");
		HashSet<string> wrong = new HashSet<string>();
		// Wrong choices are random, so 300 rounds are used to catch senses of 大 and 日, which the
		// chosen kanji lacks.
		for (int i = 0; i < 300; i++) {
			h.AssignKanji(kanji.Kanji);
			foreach (UILabel l in h.MeaningLabels) if (l != h.CorrectLabel) wrong.Add(l.text);
			Assert.Contains(kanji.Meaning.Split(';'), m => h.CorrectLabel.text.Contains("]" + m + "["));
		}
		Assert.Contains("[aaffff]big[-]", wrong);
		Assert.Contains("[ffffaa]sun[-]", wrong);
	}
}
