/*
 * Drives the stat screen through clicks and keys after seeding PlayerPrefs, then reads label
 * texts, button states and saved values. It covers fighter stats and trophies, the level cap from
 * bosses beaten, queued equipment levels and their prices, the item shop, the pro-only learned
 * list and sharing. Most facts reload the screen with Escape and Start so that the seeded prefs
 * are read in.
 */
using UnityEngine;
using Xunit;

public class StatScreenTests : Play {
	[Fact]
	public void StatScreenShowsTheFighterTrophiesAndPanels() {
		NewGame("Ronin");
		// A beaten count of 12 is shown as 9, a level with no count shows a greyed image instead
		// of a trophy label, and the list button stays off unless isPro is set.
		PlayerPrefs.SetInt("N5BD", 12);
		PlayerPrefs.SetInt("N4BD", 2);
		PlayerPrefs.SetString("PlayerKanjis5", "日5,月4");
		Run("key Escape", "click Start");
		Assert.Equal("Ronin", Text("Class_Lbl"));
		Assert.Equal("50", Text("Gold_Lbl"));
		Assert.Equal("100", Text("Stat_HP"));
		Assert.Equal("12 (LS 5.0%)", Text("Stat_Atk"));
		Assert.Equal("3 (Block 5%)", Text("Stat_Def"));
		Assert.Equal("5.0%", Text("Stat_Eva"));
		Assert.Equal("10.0% (x2.5)", Text("Stat_Crit"));
		Assert.Equal("1", Text("Stat_KanjiExp"));
		Assert.Equal("9", Text("N5BossTrophy"));
		Assert.Equal("2", Text("N4BossTrophy"));
		Assert.Equal(50, GlobalData.LevelCap);
		Assert.Contains("image N3Boss (greyed)", Run("show"));
		Assert.Null(GameObject.Find("N3BossTrophy"));
		Assert.False(Find<UIButton>("KanjiLister").isEnabled);

		Run("click Romaji_Toggle");
		Assert.Equal("Romaji:Off", Text("Romaji_Toggle_Label"));
		Assert.Equal(1, GlobalData.isBlind);
		// The ability description hides the fighter model; the first Escape closes the box and the
		// second returns to the title screen.
		Run("click QuestionMk");
		Assert.Contains("Berserker's Mark", Text("AbilityDesc"));
		Assert.Null(GameObject.Find("Ronin"));
		Run("key Escape");
		Assert.Null(GameObject.Find("StatDescBox"));
		Assert.NotNull(GameObject.Find("Ronin"));
		Run("key Escape");
		Assert.Equal("TitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void LevelCapRisesWithEveryBossBeatenAndNineTimesEach() {
		NewGame("Samurai");
		// Four levels at 9 still leave the cap at 50; N1 at 8 raises it to 100, and at 9 to 200.
		foreach (string level in new[] { "N5BD", "N4BD", "N3BD", "N2BD" }) PlayerPrefs.SetInt(level, 9);
		Run("key Escape", "click Start");
		Assert.Equal(50, GlobalData.LevelCap);
		PlayerPrefs.SetInt("N1BD", 8);
		Run("key Escape", "click Start");
		Assert.Equal(100, GlobalData.LevelCap);
		PlayerPrefs.SetInt("N1BD", 9);
		Run("key Escape", "click Start");
		Assert.Equal(200, GlobalData.LevelCap);
	}

	[Fact]
	public void EquipmentShopQueuesPricesAndBuysLevels() {
		NewGame("Samurai");
		// Each Buy queues one more level, and a queued level L costs L × 50. Levels 2 and 3 cost
		// (2 + 3) × 50 = 250, which is more than the starting 50 gold, so Confirm is off. One Sell
		// leaves 2 × 50 = 100, and the second empties the queue.
		Run("click Weapon_Buy", "click Weapon_Buy");
		Assert.Equal("250", Text("Weapon_Price"));
		Assert.Contains("Level 3", Text("Weapon_Stats"));
		Assert.False(Find<UIButton>("Weapon_Confirm").isEnabled);
		Run("click Weapon_Sell");
		Assert.Equal("100", Text("Weapon_Price"));
		Run("click Weapon_Sell");
		Assert.Null(GameObject.Find("Weapon_Price"));
		Assert.False(Find<UIButton>("Weapon_Sell").isEnabled);

		PlayerEntity samurai = UI_Stats.instance.PlayerCharacter;
		samurai.Gold = 500;
		// Confirming spends 250 of 500 gold and saves the new level with its raised hitpoints and
		// defense.
		Run("click Armor_Buy", "click Armor_Buy", "click Armor_Confirm");
		Assert.Equal(250, samurai.Gold);
		Assert.Equal(3, PlayerPrefs.GetInt("ArmorLvl"));
		Assert.Equal(140f, PlayerPrefs.GetFloat("Hitpoints"));
		Assert.Equal(9f, PlayerPrefs.GetFloat("Defense"));
		Assert.Null(GameObject.Find("Armor_Confirm"));

		Run("click Accessory_Buy", "key M", "wait 0.05");
		Assert.Null(GameObject.Find("Accessory_Price"));
		Assert.Contains("Level 1", Text("Accessory_Stats"));
	}

	[Fact]
	public void BuyTurnsOffAtTheLevelCapAndComesBackOnSell() {
		NewGame("Ronin");
		UI_Stats.instance.PlayerCharacter.WeaponLvl = 48;
		// At a cap of 50, queuing 49 keeps Buy on and queuing 50 turns it off at (49 + 50) × 50 =
		// 4950; selling one back enables it at 49 × 50 = 2450.
		Run("click Weapon_Buy");
		Assert.True(Find<UIButton>("Weapon_Buy").isEnabled);
		Run("click Weapon_Buy");
		Assert.False(Find<UIButton>("Weapon_Buy").isEnabled);
		Assert.Equal((49 + 50) * 50 + "", Text("Weapon_Price"));
		Run("click Weapon_Sell");
		Assert.True(Find<UIButton>("Weapon_Buy").isEnabled);
		Assert.Equal(49 * 50 + "", Text("Weapon_Price"));

		PlayerPrefs.SetInt("WeaponLvl", 50);
		Run("key Escape", "click Start");
		Assert.False(Find<UIButton>("Weapon_Buy").isEnabled);
		Assert.True(Find<UIButton>("Armor_Buy").isEnabled);
	}

	[Fact]
	public void ItemShopSellsForAHundredUpToFive() {
		NewGame("Shinobi");
		// With 350 gold and four jade stones, one more stone reaches the limit of five. After a
		// vial and a weapon level at 100 each, 50 gold is left, so the item buttons turn off;
		// counts are saved on leaving for stage select.
		PlayerPrefs.SetInt("Gold", 350);
		PlayerPrefs.SetInt("JadeStone", 4);
		Run("key Escape", "click Start");
		Assert.True(Find<UIButton>("LifeVial_Btn").isEnabled);
		Run("click JadeStone_Btn");
		Assert.Equal("5", Text("JadeStone_Btn_Label"));
		Assert.False(Find<UIButton>("JadeStone_Btn").isEnabled);
		Run("click LifeVial_Btn");
		Assert.Equal("1", Text("LifeVial_Btn_Label"));
		Assert.True(Find<UIButton>("LifeVial_Btn").isEnabled);
		Run("click Weapon_Buy", "click Weapon_Confirm");
		Assert.Equal("50", Text("Gold_Lbl"));
		Assert.False(Find<UIButton>("LifeVial_Btn").isEnabled);
		Assert.False(Find<UIButton>("TeleTalism_Btn").isEnabled);
		Run("click Stage_Select");
		Assert.Equal(1, PlayerPrefs.GetInt("LifeVial"));
		Assert.Equal(5, PlayerPrefs.GetInt("JadeStone"));
	}

	[Fact]
	public void LearnedListShowsScoredKanjiPerLevelInTheProBuild() {
		NewGame("Ronin");
		PlayerPrefs.SetString("PlayerKanjis5", "休5,日2");
		PlayerPrefs.SetString("PlayerKanjis4", "会1");
		Run("key Escape");
		GlobalData.isPro = true;
		Run("click Start", "click KanjiLister");
		Assert.Null(GameObject.Find("CharCamera"));
		// Each entry is numbered with its score, uses "point" in the singular for 1 and a colour
		// for 5 points, and shows readings as romaji with katakana bolded.
		string n5 = Find<UITextList>("KanjiList_N5").paragraphs[0];
		Assert.Contains("1. 休[sub] - [00ff00]5 points[-]", n5);
		Assert.Contains("Meanings: [/sub][ffffaa]rest[-][sub]; [ffffaa]holiday[-]; [/sub][ffffaa]rest[-][sub][/sub]", n5);
		Assert.Contains("Readings: [b]ki[/b][b]yu[/b][b]u[/b], yasumu, yasumi", n5);
		Assert.Contains("2. 日[sub] - 2 points", n5);
		Run("click Tab_N4");
		Assert.Null(GameObject.Find("KanjiList_N5"));
		Assert.Contains("1. 会[sub] - 1 point[/sub]", Find<UITextList>("KanjiList_N4").paragraphs[0]);
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentTab"));
		Run("drag Kanji_Scroll -4");
		Assert.Equal(0.2f, Find<UISlider>("Kanji_Slider").value, 3);
		Run("click Close_List");
		Assert.NotNull(GameObject.Find("CharCamera"));

		// With romaji off, the readings are shown in kana as stored.
		Run("click Romaji_Toggle", "key Escape");
		GlobalData.isPro = true;
		Run("click Start", "click KanjiLister");
		Assert.NotNull(GameObject.Find("KanjiList_N4"));
		Run("click Tab_N5");
		Assert.Contains("Readings: キュウ,やすむ,やすみ", Find<UITextList>("KanjiList_N5").paragraphs[0]);
	}

	[Fact]
	public void ShareHidesItsWidgetsAndSendsClassLevelAndKanjiExp() {
		NewGame("Samurai");
		Restart();
		// Sharing hides its own button and the help mark during the capture, writes the image to
		// persistent storage and sends an Android send intent with class, level and kanji exp. The
		// widgets return about three seconds later, and the second share attaches the saved file.
		Run("click Start", "click FbShare");
		Assert.Null(GameObject.Find("FbShare"));
		Assert.Null(GameObject.Find("QuestionMk"));
		Run("wait 0.2");
		Assert.Contains("startActivity: android.content.Intent { action=android.intent.action.SEND type=image/* " +
			"extras={android.intent.extra.SUBJECT=Kanji No Owari!, android.intent.extra.TITLE=Class: Samurai | Level:1 | Kanji EXP:0", Output.ToString());
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "KanjiNoOwari.png")));
		Run("wait 3");
		Assert.NotNull(GameObject.Find("FbShare"));
		Run("click FbShare", "wait 0.2");
		Assert.Contains("android.intent.extra.STREAM=file://", Output.ToString());
	}
}
