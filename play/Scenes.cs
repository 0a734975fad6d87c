// The start's part of Unity: each scene that the game loads by name, built with the objects that the
// code looks up by name or reads from its fields, the buttons wired as the scene wires them, and the
// inspector values that the scene holds.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes {
	public static readonly string[] StageNames = { "Bamboo Forest", "Mountain Pass", "Castle Town", "Haunted Shrine", "Demon Gate" };
	static readonly string[] Sounds = { "Main Menu", "Boss Fight 1", "Boss Fight 2", "se_attackmonster", "se_deathmonster", "se_deathplayer",
		"se_attackronin", "se_attacksamurai", "se_attackshinobi", "se_attackkyonshi",
		"se_abilityronin", "se_abilitysamurai", "se_abilityshinobi", "se_abilitykyonshi" };
	static readonly string[] Items = { "LifeVial_Btn", "JadeStone_Btn", "GlideScope_Btn", "TeleTalism_Btn" };

	public static void Build(string scene) {
		switch (scene) {
		case "TitleScreen": Title(); break;
		case "Characters": Characters(); break;
		case "StatScreen": StatScreen(); break;
		case "StageSelectScreen": StageSelect(); break;
		default: Stage(int.Parse(scene.Substring("stage".Length))); break;
		}
	}

	static GameObject Obj(string name, GameObject parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component {
		return Obj(name, parent, active).AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent = null, string text = "") {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static UIButton Button(string name, GameObject parent, EventDelegate.Callback onClick, string caption) {
		UIButton button = Add<UIButton>(name, parent);
		if (onClick != null) button.onClick.Add(new EventDelegate(onClick));
		Label(name + "_Label", button.gameObject, caption);
		return button;
	}

	/// <summary>A tween that the code plays; it waits, disabled, at the given factor.</summary>
	static T Tween<T>(GameObject go, float duration, float factor = 0f) where T : UITweener {
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.tweenFactor = factor;
		tween.enabled = false;
		return tween;
	}

	static TextAsset Text(string file) {
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
	}

	/// <summary>The Audio_Mgt object, with a named placeholder clip for every track and sound the code plays.</summary>
	public static GameObject AudioManager() {
		GameObject go = new GameObject("Audio_Mgt");
		Audio_Mgt mgt = go.AddComponent<Audio_Mgt>();
		mgt.BGM_Source = go.AddComponent<AudioSource>();
		mgt.SFX_Source = go.AddComponent<AudioSource>();
		foreach (string clip in StageNames) mgt.Clip_Database.Add(new AudioClip(clip));
		foreach (string clip in Sounds) mgt.Clip_Database.Add(new AudioClip(clip));
		return go;
	}

	static void Library() {
		KanjiLibrary lib = Add<KanjiLibrary>("KanjiLibrary");
		lib.JLPT5DB = Text("JLPT5.txt");
		lib.JLPT4DB = Text("JLPT4.txt");
		lib.JLPT3DB = Text("JLPT3.txt");
		lib.JLPT2DB = Text("JLPT2.txt");
		lib.JLPT1DB = Text("JLPT1.txt");
		lib.ROMAJIDB = Text("Romaji.txt");
		lib.JINMEIYOUDB = Text("Jinmeiyou.txt");
	}

	/// <summary>The four fighters with their inspector stats, abilities, particles and animator; inactive.</summary>
	static PlayerEntity[] Fighters() {
		return new[] {
			Fighter("Ronin", 100, 12, 3, 0.05f, 0.05f, 0.10f, 0.5f, 0.05f, "Mark of the Berserker", 30, 10, "Ronin Passive", new roninCheck()),
			Fighter("Samurai", 130, 10, 5, 0.10f, 0.02f, 0.05f, 0.3f, 0.02f, "Master Parry", 30, 8, "Samurai Passive", new samuraiCheck()),
			Fighter("Shinobi", 90, 9, 2, 0.02f, 0.15f, 0.15f, 0.5f, 0.03f, "Shadow Form", 25, 6, "Shinobi Passive", new shinobiCheck()),
			Fighter("Kannushi", 110, 8, 3, 0.05f, 0.05f, 0.08f, 0.6f, 0.06f, "Purifying Thunder", 35, 10, "Kannushi Passive", new kannushiCheck()),
		};
	}

	static PlayerEntity Fighter(string name, float hp, float damage, float defense, float block, float evasion, float crit, float critDamage,
		float recovery, string active, float cooldown, float duration, string passive, StateMachineBehaviour classCheck) {
		PlayerEntity p = Add<PlayerEntity>(name, null, false);
		p.Hitpoints = hp; p.Damage = damage; p.Defense = defense; p.Block = block; p.Evasion = evasion;
		p.CritChance = crit; p.CritDamage = critDamage; p.Recovery = recovery;
		p.ModelReference = p.gameObject.AddComponent<Animator>();
		p.ModelReference.AddState("isRunning", 0.8f, new TriggerRun());
		p.ModelReference.AddState("isHit", 0.3f, new isHitCheck());
		p.ModelReference.AddState("is" + name, 0.4f, classCheck);
		p.ActiveAbl = Ability(p.gameObject, active, cooldown, duration);
		p.PassiveAbl = Ability(p.gameObject, passive, 0, 0);
		p.AbilityParticle = p.ActiveAbl.PSystem;
		return p;
	}

	static Ability Ability(GameObject fighter, string name, float cooldown, float duration) {
		Ability a = Add<Ability>(name, fighter);
		a.Cooldown = cooldown;
		a.Duration = duration;
		a.PSystem = Add<ParticleSystem>(name + " FX", a.gameObject);
		Add<ParticleSystem>(name + " Sparks", a.PSystem.gameObject);
		return a;
	}

	static void Title() {
		AudioManager();
		TitleScreenMgt mgt = Add<TitleScreenMgt>("TitleScreenMgt");
		mgt.isPro = false;
		Label("Title", null, "Kanji RPG");
		mgt.ShowChars = Obj("ShowChars", null, false);
		mgt.ShowChars.AddComponent<UITexture>();
		Tween<TweenAlpha>(mgt.ShowChars, 0.5f, 1f).onFinished.Add(new EventDelegate(mgt.HideCharas));
		Button("Start", null, mgt.StartGame, "Start");
		Button("Clear", null, mgt.ShowConfirmationWindow, "Clear Data");
		mgt.ButtonModify = Button("Shared_Btn", null, null, "");
		Button("Credit_Publisher", null, mgt.ClickRealSponsor, "Publisher");
		Button("Credit_Studio", null, mgt.ClickBeltarix, "Studio");
		Button("Credit_Artist", null, mgt.ClickAlvefen, "Artist");
		mgt.ConfirmationWindow = Obj("ConfirmationWindow");
		Label("Confirm_Text", mgt.ConfirmationWindow, "Delete the saved character?");
		Button("Confirm", mgt.ConfirmationWindow, mgt.ClearData, "Yes");
		Button("Cancel", mgt.ConfirmationWindow, mgt.CancelClear, "No");
	}

	static void Characters() {
		CharacterSelectMgt mgt = Add<CharacterSelectMgt>("CharacterSelectMgt");
		Label("Choose_Text", null, "Choose your class");
		foreach (PlayerEntity fighter in Fighters()) {
			PlayerEntity chosen = fighter;
			Button("Choose_" + fighter.name, null, () => mgt.SelectClass(chosen), fighter.name == "Kannushi" ? "Kyonshi" : fighter.name);
		}
	}

	static void StatScreen() {
		Library();
		StatScreenMgt mgt = Add<StatScreenMgt>("StatScreenMgt");
		mgt.PlayerEntities = Fighters();
		mgt.RoninSpr = Add<UITexture>("RoninSpr", null, false);
		mgt.SamuraiSpr = Add<UITexture>("SamuraiSpr", null, false);
		mgt.ShinobiSpr = Add<UITexture>("ShinobiSpr", null, false);
		mgt.KannushiSpr = Add<UITexture>("KannushiSpr", null, false);
		mgt.Class_Lbl = Label("Class_Lbl");
		mgt.Level_Lbl = Label("Level_Lbl");
		mgt.Gold_Lbl = Label("Gold_Lbl");
		UI_Stats stats = Add<UI_Stats>("UI_Stats");
		stats.JobClass = Label("Stat_Class", stats.gameObject);
		stats.HP = Label("Stat_HP", stats.gameObject);
		stats.Atk = Label("Stat_Atk", stats.gameObject);
		stats.Defense = Label("Stat_Def", stats.gameObject);
		stats.Eva = Label("Stat_Eva", stats.gameObject);
		stats.Crit = Label("Stat_Crit", stats.gameObject);
		stats.EXP = Label("Stat_KanjiExp", stats.gameObject);
		mgt.EquipBoxes = new[] { Box("Weapon"), Box("Armor"), Box("Accessory") };
		GameObject shop = Obj("Item_Shop");
		foreach (string item in Items) Button(item, shop, null, "0");
		mgt.N5BossTrophy = Trophy("N5", null);
		mgt.N4BossTrophy = Trophy("N4", null);
		mgt.N3BossTrophy = Trophy("N3", mgt.ProOnlyBoss);
		mgt.N2BossTrophy = Trophy("N2", mgt.ProOnlyBoss);
		mgt.N1BossTrophy = Trophy("N1", mgt.ProOnlyBoss);
		mgt.RomajiToggle = Button("Romaji_Toggle", null, mgt.ToggleRomaji, "").GetComponentInChildren<UILabel>();
		mgt.QuestionMk = Button("QuestionMk", null, mgt.ShowStatDesc, "?").gameObject;
		mgt.FbShare = Button("FbShare", null, mgt.StartSharing, "Share").gameObject;
		mgt.StatDescBox = Obj("StatDescBox", null, false);
		mgt.AbilityDesc = Label("AbilityDesc", mgt.StatDescBox);
		Button("Close_Desc", mgt.StatDescBox, mgt.CloseStatDesc, "Close");
		mgt.lbox = LearnedList();
		mgt.KanjiLister = Button("KanjiLister", null, mgt.lbox.ShowMe, "Learned Kanji");
		Button("Stage_Select", null, () => mgt.TransitionScreen("StageSelectScreen"), "Stage Select");
	}

	static UILabel Trophy(string level, List<UI2DSprite> proOnly) {
		UI2DSprite sprite = Add<UI2DSprite>(level + "Boss");
		if (proOnly != null) proOnly.Add(sprite);
		return Label(level + "BossTrophy", sprite.gameObject, "0");
	}

	static EquipBox Box(string type) {
		EquipBox box = Add<EquipBox>(type + "Box");
		GameObject go = box.gameObject;
		box.BoxType = type;
		box.BoxLvl = Label(type + "_Name", go);
		box.EquipLabel = Label(type + "_Stats", go);
		box.BuyBtn = Button(type + "_Buy", go, null, "+");
		box.SellBtn = Button(type + "_Sell", go, null, "-");
		box.RecieptLabel = Label(type + "_Price", go);
		box.ConfirmBtn = Button(type + "_Confirm", go, null, "Buy");
		return box;
	}

	static LearnedBox LearnedList() {
		LearnedBox box = Add<LearnedBox>("LearnedBox", null, false);
		GameObject go = box.gameObject;
		box.CharCamera = Add<Camera>("CharCamera");
		box.KanjiList5 = Label("KanjiList_N5", go);
		box.KanjiList4 = Label("KanjiList_N4", go);
		box.KanjiList3 = Label("KanjiList_N3", go);
		box.KanjiList2 = Label("KanjiList_N2", go);
		box.KanjiList = Label("KanjiList_N1", go);
		box.UITextListInstance5 = box.KanjiList5.gameObject.AddComponent<UITextList>();
		box.UITextListInstance4 = box.KanjiList4.gameObject.AddComponent<UITextList>();
		box.UITextListInstance3 = box.KanjiList3.gameObject.AddComponent<UITextList>();
		box.UITextListInstance2 = box.KanjiList2.gameObject.AddComponent<UITextList>();
		box.UITextListInstance = box.KanjiList.gameObject.AddComponent<UITextList>();
		box.Btn5 = Button("Tab_N5", go, box.OpenJLPT5List, "N5");
		box.Btn4 = Button("Tab_N4", go, box.OpenJLPT4List, "N4");
		box.Btn3 = Button("Tab_N3", go, box.OpenJLPT3List, "N3");
		box.Btn2 = Button("Tab_N2", go, box.OpenJLPT2List, "N2");
		box.Btn1 = Button("Tab_N1", go, box.OpenJLPT1List, "N1");
		foreach (UILabel list in new[] { box.KanjiList4, box.KanjiList3, box.KanjiList2, box.KanjiList }) list.gameObject.SetActive(false);
		box.Btn5.isEnabled = false;
		box.SliderInstance = Add<UISlider>("Kanji_Slider", go);
		UIEventTrigger scroll = Add<UIEventTrigger>("Kanji_Scroll", go);
		scroll.onPress.Add(new EventDelegate(box.StartDragScroll));
		scroll.onRelease.Add(new EventDelegate(box.EndDragScroll));
		Button("Close_List", go, box.HideMe, "Close");
		return box;
	}

	static void StageSelect() {
		StageSelectMgt mgt = Add<StageSelectMgt>("StageSelectMgt");
		UIButton[] stages = new UIButton[5];
		for (int i = 0; i < 5; i++) {
			string stage = "stage" + (i + 1);
			stages[i] = Button(stage, null, () => mgt.SelectStage(stage), "N" + (5 - i) + " " + StageNames[i]);
			stages[i].isEnabled = i == 0;
		}
		mgt.stage1 = stages[0]; mgt.stage2 = stages[1]; mgt.stage3 = stages[2]; mgt.stage4 = stages[3]; mgt.stage5 = stages[4];
		mgt.Loaden = Obj("Loading", null, false);
		Label("Loading_Text", mgt.Loaden, "Loading...");
	}

	static void Stage(int number) {
		Library();
		BattleUI ui = Add<BattleUI>("BattleUI");
		ui.PlayerHPBar = Add<UISprite>("Player_HPBar", ui.gameObject);
		ui.PlayerHPVal = Label("Player_HP", ui.gameObject);
		ui.HPBar1 = Add<UISprite>("Enemy1_HPBar", ui.gameObject, false);
		ui.HPVal1 = Label("Enemy1_HP", ui.HPBar1.gameObject);
		ui.HPBar2 = Add<UISprite>("Enemy2_HPBar", ui.gameObject, false);
		ui.HPVal2 = Label("Enemy2_HP", ui.HPBar2.gameObject);
		ui.HPBar3 = Add<UISprite>("Enemy3_HPBar", ui.gameObject, false);
		ui.HPVal3 = Label("Enemy3_HP", ui.HPBar3.gameObject);

		Add<Camera>("Main Camera").transform.forward = new Vector3(-1, 0, 0);
		Obj("cameraLoopStartPoint");
		Obj("cameraLoopEndPoint").transform.position = new Vector3(-20, 0, 0);

		BattleScreenMgt mgt = Add<BattleScreenMgt>("BattleScreenMgt");
		mgt.StageData = new StageData { StageName = StageNames[number - 1] };
		mgt.StageData.EnemyToSpawn.Add(Enemy("Kappa", 15 + 10 * number, 6 + 3 * number, number - 1, 8f, 10 * number));
		mgt.StageData.EnemyToSpawn.Add(Enemy("Tanuki", 10 + 10 * number, 3 + 2 * number, number - 1, 5f, 8 * number));
		mgt.StageData.EnemyToSpawn.Add(Enemy("Oni", 30 + 10 * number, 8 + 3 * number, number + 1, 10f, 15 * number));
		mgt.StageData.BossEntity = Enemy("Orochi", 150 * number, 12 + 4 * number, 3 * number, 7f, 100 * number);
		mgt.StageData.BossEntity.isBoss = true;
		mgt.StageData.BossEntity.Recovery = 0.2f;
		mgt.ExpBar = Add<UISprite>("JLPT_Progress");
		mgt.HPBar = ui.PlayerHPBar;
		mgt.PlayerEntities = Fighters();
		Label("Timer_Indicator");

		mgt.ReviewSheetMgt = Add<ReviewSheetMgt>("ReviewSheet");
		mgt.ReviewSheetMgt.ReviewLabel = Label("Review_Text", mgt.ReviewSheetMgt.gameObject);
		Button("Close_Review", mgt.ReviewSheetMgt.gameObject, mgt.ReviewSheetMgt.hideThis, "Fight!");

		FX("PEntity_Handler", null, true);
		GameObject items = Obj("Item_Buttons");
		// The item and ability buttons, like the enemy slots, start at their tween's scale 0 until a fight.
		Tween<TweenScale>(items, 0.3f).transform.localScale = Vector3.zero;
		foreach (string item in Items) Button(item, items, null, "0");
		Tween<TweenScale>(Button("Abl_Btn", null, null, "Ability").gameObject, 0.3f).transform.localScale = Vector3.zero;

		mgt.EnemyHolders = new[] { Holder(1, mgt), Holder(2, mgt), Holder(3, mgt) };

		GameObject retry = Obj("RetryWindow");
		Label("Retry_Text", retry, "Continue?");
		Button("Retry", retry, null, "Retry");
		Button("StageSelect", retry, null, "Stage Select");
	}

	/// <summary>An enemy or boss prefab, as StageData refers to it.</summary>
	static EnemyEntity Enemy(string name, float hp, float damage, float defense, float actionTime, int gold) {
		GameObject go = new GameObject(name);
		EnemyEntity e = go.AddComponent<EnemyEntity>();
		e.Hitpoints = hp; e.Damage = damage; e.Defense = defense; e.Action_Time = actionTime; e.Gold = gold;
		e.Block = 0.05f; e.Evasion = 0.05f; e.CritChance = 0.05f; e.CritDamage = 0.5f;
		Tween<TweenColor>(go, 2f).to = new Color(1, 1, 1, 0);
		Engine.RegisterPrefab(go);
		return e;
	}

	/// <summary>An FX handler: the player's picks its particles by class, an enemy slot's has its own.</summary>
	static FX_Handler FX(string name, GameObject parent, bool perClass) {
		FX_Handler fx = Add<FX_Handler>(name, parent);
		if (perClass) {
			foreach (string cls in new[] { "Ronin", "Samurai", "Shinobi", "Kannushi" }) fx.PSystemList.Add(Add<ParticleSystem>(cls, fx.gameObject));
		} else {
			fx.FX_Play = Add<ParticleSystem>(name + "_Particles", fx.gameObject);
		}
		foreach (ParticleSystem p in fx.GetComponentsInChildren<ParticleSystem>(true)) p.duration = 0.3f;
		fx.Reading_Text = Label(name + "_Reading", fx.gameObject);
		Tween<TweenAlpha>(fx.Reading_Text.gameObject, 0.5f);
		Tween<TweenScale>(fx.Reading_Text.gameObject, 0.5f).from = Vector3.one * 0.5f;
		Tween<TweenPosition>(fx.Reading_Text.gameObject, 0.5f);
		fx.DamageLabel = Label(name + "_Damage", fx.gameObject);
		Tween<TweenAlpha>(fx.DamageLabel.gameObject, 0.5f);
		Tween<TweenPosition>(fx.DamageLabel.gameObject, 0.5f);
		return fx;
	}

	/// <summary>One enemy slot: a click selects it; its kanji ball shows once it has scaled in.</summary>
	static EnemyHolder Holder(int number, BattleScreenMgt mgt) {
		string name = "Enemy" + number;
		EnemyHolder h = Add<EnemyHolder>(name);
		GameObject go = h.gameObject;
		go.AddComponent<BoxCollider>().enabled = false;
		go.transform.localScale = Vector3.zero;
		Tween<TweenScale>(go, 0.3f).onFinished.Add(new EventDelegate(h.ShowKanjiBall));
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => mgt.SelectEnemyPosition(go)));
		h.TweenIdle = Tween<TweenPosition>(Obj(name + "_Idle", go), 1f);
		h.TweenAtk = Tween<TweenPosition>(Obj(name + "_Lunge", h.TweenIdle.gameObject), 0.1f);
		h.KanjiBall = Obj(name + "_Ball", go, false);
		h.KanjiLabel = Label(name + "_Kanji", h.KanjiBall);
		h.ActionBar = Add<UISprite>(name + "_ActionBar", h.KanjiBall);
		h.DaCorrectAnsa = Label(name + "_Answer", go);
		h.UIComponent = Obj(name + "_Choices", go, false);
		h.MeaningLabels = new[] { Choice(h, name + "_UpperLeft"), Choice(h, name + "_LowerLeft"), Choice(h, name + "_UpperRight"), Choice(h, name + "_LowerRight") };
		h.FXHandler_Ref = FX(name + "_FX", go, false);
		return h;
	}

	static UILabel Choice(EnemyHolder holder, string name) {
		UILabel label = Label(name, holder.UIComponent);
		label.gameObject.AddComponent<BoxCollider>();
		label.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => holder.TriggerPlayerAttack(label.gameObject)));
		return label;
	}
}
