/*
 * Holds the player's stats, levels, gold and item stock, and moves them to and from PlayerPrefs
 * through LoadData and SaveData. LoadData also finds the item buttons and attaches the Use
 * methods. Each Use method spends an item in battle, or buys one for 100 gold on the StatScreen
 * scene, where CheckItemPrices keeps the buttons in step with gold and stock. The Upgrade methods
 * add class-specific stat steps, Attack resolves block, evasion, crit and defense against an
 * EnemyEntity, and Update advances both abilities each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlayerEntity : BaseEntity
{
    [Header("PowerUps")]
    public int LifeVial;
    public int JadeStone;
    public int GlidedScope;
    public int TeleTalism;

    [Header("PlayerStats")]
    public int Level;
    public int KanjiExp;

    [Header("EquipmentStats")]
    public int WeaponLvl;
    public int ArmorLvl;
    public int AccessoryLvl;
    
    [Header("Abilities")]
    public Ability ActiveAbl;
    public Ability PassiveAbl;

    [Header("Model reference")]
    public Animator ModelReference;
    public ParticleSystem AbilityParticle;


    [HideInInspector]
    public UIButton ActiveAbilityButton;
    [HideInInspector]
    public UIButton LifeVialButton;
    [HideInInspector]
    public UIButton JadeStoneButton;
    [HideInInspector]
    public UIButton GlideScopeButton;
    [HideInInspector]
    public UIButton TeleTalismButton;


    private UILabel JadeStone_Lbl;
    private UILabel GlidedScope_Lbl;
    private UILabel LifeVial_Lbl;
    private UILabel TeleTalism_Lbl;


    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();


        // The abilities are advanced by the player's Update, after the base entity update, on
        // every frame.
        this.PassiveAbl.ManualUpdate();
        this.ActiveAbl.ManualUpdate();
    }

    /// <summary>
    /// Reads saved stats into the base values and refills ComputedHitpoints, so every call also
    /// heals fully. The active ability begins with its full cooldown and no duration.
    /// </summary>
    public void LoadData()
    {
        Gold = PlayerPrefs.GetInt("Gold");

        Damage = PlayerPrefs.GetFloat("Damage");
        Defense = PlayerPrefs.GetFloat("Defense");
        Evasion = PlayerPrefs.GetFloat("Evasion");
        Recovery = PlayerPrefs.GetFloat("Recovery");
        Block = PlayerPrefs.GetFloat("Block");
        CritChance = PlayerPrefs.GetFloat("CritChance");
        CritDamage = PlayerPrefs.GetFloat("CritDamage");
        Hitpoints = PlayerPrefs.GetFloat("Hitpoints");

        WeaponLvl = PlayerPrefs.GetInt("WeaponLvl");
        ArmorLvl = PlayerPrefs.GetInt("ArmorLvl");
        AccessoryLvl = PlayerPrefs.GetInt("AccessoryLvl");
        Level = PlayerPrefs.GetInt("Level");
        KanjiExp = PlayerPrefs.GetInt("KanjiExp");
        Gold = PlayerPrefs.GetInt("Gold");

        ComputedHitpoints = Hitpoints;

        ActiveAbl.CurrentDuration = 0;
        ActiveAbl.CurrentCooldown = ActiveAbl.Cooldown;


        // In battle scenes, once the ability button is set, later calls such as RetryStage skip
        // this block. Item counts are read only inside it, so a later reload keeps the in-memory
        // counts.
        if (ActiveAbilityButton == null)
        {
            // On StatScreen the ability button is not looked up and stays null.
            if (SceneManager.GetActiveScene().name != "StatScreen")
            {
                // Events
                ActiveAbilityButton = GameObject.Find("Abl_Btn").GetComponent<UIButton>();
                EventDelegate.Add(ActiveAbilityButton.onClick, ActiveAbl.ActivateAbility);
            }
            // Buttons
            LifeVialButton = GameObject.Find("LifeVial_Btn").GetComponent<UIButton>();
            TeleTalismButton = GameObject.Find("TeleTalism_Btn").GetComponent<UIButton>();
            GlideScopeButton = GameObject.Find("GlideScope_Btn").GetComponent<UIButton>();
            JadeStoneButton = GameObject.Find("JadeStone_Btn").GetComponent<UIButton>();


            // Labels
            LifeVial_Lbl = LifeVialButton.GetComponentInChildren<UILabel>();
            TeleTalism_Lbl = TeleTalismButton.GetComponentInChildren<UILabel>();
            GlidedScope_Lbl = GlideScopeButton.GetComponentInChildren<UILabel>();
            JadeStone_Lbl = JadeStoneButton.GetComponentInChildren<UILabel>();

            // Events
            EventDelegate.Add(LifeVialButton.onClick, UseLifeVial);
            EventDelegate.Add(TeleTalismButton.onClick, UseTeleTalism);
            EventDelegate.Add(GlideScopeButton.onClick, UseGlidedScope);
            EventDelegate.Add(JadeStoneButton.onClick, UseJadeStone);


            LifeVial = PlayerPrefs.GetInt("LifeVial");
            JadeStone = PlayerPrefs.GetInt("JadeStone");
            GlidedScope = PlayerPrefs.GetInt("GlidedScope");
            TeleTalism = PlayerPrefs.GetInt("TeleTalism");

            // In battle, a button is disabled when its stock is zero. On StatScreen, gold and the
            // cap of five decide instead.
            if (SceneManager.GetActiveScene().name != "StatScreen")
            {
                if (LifeVial == 0)
                    LifeVialButton.isEnabled = false;

                if (JadeStone == 0)
                    JadeStoneButton.isEnabled = false;

                if (GlidedScope == 0)
                    GlideScopeButton.isEnabled = false;

                if (TeleTalism == 0)
                    TeleTalismButton.isEnabled = false;
                
            }
            else
            {
                CheckItemPrices();
            }

            LifeVial_Lbl.text = LifeVial.ToString();
            TeleTalism_Lbl.text = TeleTalism.ToString();
            GlidedScope_Lbl.text = GlidedScope.ToString();
            JadeStone_Lbl.text = JadeStone.ToString();

        }
    }

    /// <summary>
    /// Writes the class name, items, base stats, levels and gold. ComputedHitpoints is not written,
    /// so LoadData always starts at full HP.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetString("Class", this.name);

        PlayerPrefs.SetInt("LifeVial", this.LifeVial);
        PlayerPrefs.SetInt("JadeStone", this.JadeStone);
        PlayerPrefs.SetInt("GlidedScope", this.GlidedScope);
        PlayerPrefs.SetInt("TeleTalism", this.TeleTalism);



        PlayerPrefs.SetFloat("Damage", Damage);
        PlayerPrefs.SetFloat("Defense", Defense);
        PlayerPrefs.SetFloat("Evasion", Evasion);
        PlayerPrefs.SetFloat("Recovery", Recovery);
        PlayerPrefs.SetFloat("Block", Block);
        PlayerPrefs.SetFloat("CritChance", CritChance);
        PlayerPrefs.SetFloat("CritDamage", CritDamage);
        PlayerPrefs.SetFloat("Hitpoints", Hitpoints);
        

        PlayerPrefs.SetInt("WeaponLvl", WeaponLvl);
        PlayerPrefs.SetInt("ArmorLvl", ArmorLvl);
        PlayerPrefs.SetInt("AccessoryLvl", AccessoryLvl);
        PlayerPrefs.SetInt("Level", Level);
        PlayerPrefs.SetInt("KanjiExp", KanjiExp);


        // Sets isBlind to 0 only when the key is missing, keeping an existing choice.
        if (!PlayerPrefs.HasKey("isBlind"))
        {
            PlayerPrefs.SetInt("isBlind", 0);
            GlobalData.isBlind = 0;
        }
        

        PlayerPrefs.SetInt("Gold", Gold);

        // Flushes PlayerPrefs to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
    public void StartRunning()
    {
        this.ModelReference.SetBool("isRunning", true);
    }
    public void StopRunning()
    {
        this.ModelReference.SetBool("isRunning", false);
    }
    /// <summary>
    /// Each level adds one WeaponLvl plus a class step. For example, UpgradeWeapon(3) on Ronin adds
    /// 6 Damage, 0.03 CritDamage and 0.015 CritChance. Any other object name only raises the level.
    /// </summary>
    public void UpgradeWeapon(int Level)
    {
        for (int i = 0; i < Level; i++)
        {
            this.WeaponLvl += 1;

            switch (this.name)
            {
                case "Ronin":
                    Damage += 2f; CritDamage += 0.01f; CritChance += 0.005f;
                    break;

                case "Samurai":
                    Damage += 2f;
                    break;

                case "Shinobi":
                    Damage += 1f; CritDamage += 0.01f; CritChance += 0.008f;
                    break;

                case "Kannushi":
                    Damage += 1.5f; CritDamage += 0.02f;
                    break;
            }
        }
    }
    /// <summary>
    /// Class steps per level, for example Samurai gains 5 Hitpoints and 2 Defense. Only the base
    /// values change; the Computed copies change through ResetStats or LoadData.
    /// </summary>
    public void UpgradeArmor(int Level)
    {
        for (int i = 0; i < Level; i++)
        {
            this.ArmorLvl += 1;

            switch (this.name)
            {
                case "Ronin":
                    Hitpoints += 3f; Defense += 2f; Evasion += 0.002f;
                    break;

                case "Samurai":
                    Hitpoints += 5f; Defense += 2f;
                    break;

                case "Shinobi":
                    Hitpoints += 3f; Defense += 1f; Evasion += 0.004f;
                    break;

                case "Kannushi":
                    Hitpoints += 4f; Defense += 1f; Evasion += 0.002f;
                    break;
            }
        }
    }
    /// <summary>
    /// Class steps per level, for example Samurai gains 3 Hitpoints, 1 Defense and 2 Damage.
    /// </summary>
    public void UpgradeAccessory(int Level)
    {
        for (int i = 0; i < Level; i++)
        {
            this.AccessoryLvl += 1;

            switch (this.name)
            {
                case "Ronin":
                    Damage += 1f; Recovery += 0.003f;
                    break;

                case "Samurai":
                    Hitpoints += 3f; Defense += 1f; Damage += 2f;
                    break;

                case "Shinobi":
                    CritDamage += 0.01f; Recovery += 0.006f;
                    break;

                case "Kannushi":
                    Recovery += 0.005f; CritDamage += 0.02f;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the text for the hit display: the damage, the damage with "!" on a crit, "Blocked",
    /// "Evaded", or "Error" when the target has no EnemyEntity.
    /// </summary>
    public string Attack(GameObject Target)
    {
        EnemyEntity TargetCharacter = Target.GetComponent<EnemyEntity>();

        if (TargetCharacter != null)
        {
            // UnityEngine.Random.Range with integers returns 0 to 99, so each roll is compared
            // against a percentage.
            int AttackRoll = Random.Range(0, 100);

            // The attack sound plays before the rolls, so it also plays on a block or an evade.
            switch (this.name)
            { 
                case "Kannushi":
                    Audio_Mgt.instance.PlaySFX("se_attackkyonshi");
                    break;
                case "Shinobi":
                    Audio_Mgt.instance.PlaySFX("se_attackshinobi");
                    break;
                case "Samurai":
                    Audio_Mgt.instance.PlaySFX("se_attacksamurai");
                    break;
                case "Ronin":
                    Audio_Mgt.instance.PlaySFX("se_attackronin");
                    break;
            }

            // A block of 0.1 blocks rolls 0 to 9, which is 10 percent.
            if (AttackRoll - (TargetCharacter.ComputedBlock * 100) >= 0f)
            {
                AttackRoll = Random.Range(0, 100);

                // Each weapon level lowers the evasion chance by 2 points. For example, evasion
                // 0.15 with WeaponLvl 3 gives 15 - 6 = 9, so rolls 0 to 8 are evaded.
                if (AttackRoll - ((TargetCharacter.ComputedEvasion * 100) - (this.WeaponLvl *2)) >= 0f)
                {
                    // On a landed hit, a running Kannushi ability has its remaining duration set
                    // to -1.
                    if (this.name == "Kannushi" && this.ActiveAbl.CurrentDuration > 0f)
                        this.ActiveAbl.CurrentDuration = -1;
                        
                    


                    float DealtDamage = ComputedDamage;
                    AttackRoll = Random.Range(0, 100);

                    bool Crit = false;

                    if (AttackRoll < ComputedCritChance * 100)
                    {
                        // A crit multiplies by 2 plus CritDamage before defense. For example, 20
                        // damage with CritDamage 0.1 gives 42, and against Defense 5 that becomes
                        // 37, shown as "37!".
                        DealtDamage *= (2f + ComputedCritDamage);
                        Crit = true;
                    }

                    DealtDamage -= TargetCharacter.ComputedDefense;


                    // Low results get a random floor of 1 to 4. For example, -3 becomes 1 to 4,
                    // while 4.5 stays 4.5 because it already beats any roll below 5.
                    if (DealtDamage <= 5.0f)
                    {
                        DealtDamage = Mathf.Max(DealtDamage, Random.Range(1, 5));
                    }

                    TargetCharacter.ComputedHitpoints -= DealtDamage;

                    // Lifesteal heals DealtDamage times ComputedRecovery, and the clamp keeps HP
                    // between 0 and the base Hitpoints.
                    this.ComputedHitpoints += DealtDamage * this.ComputedRecovery;
                    this.ComputedHitpoints = Mathf.Clamp(this.ComputedHitpoints, 0, Hitpoints);

                    if (Crit)
                    {
                        return DealtDamage.ToString("0") + "!";
                    }

                    return DealtDamage.ToString("0");
                }
                else
                {
                    return "Evaded";
                }
            }
            else
            {
                return "Blocked";
            }
        }

        return "Error";
    }
    public void ChooseSelection()
    {
    }
    /// <summary>
    /// Every Use method works like this one. In battle it spends an item and disables the button at
    /// zero. On StatScreen it buys one for 100 gold, changing only in-memory values until SaveData
    /// runs.
    /// </summary>
    public void UseLifeVial()
    {
        if (SceneManager.GetActiveScene().name != "StatScreen")
        {
            LifeVial -= 1;
            LifeVial_Lbl.text = LifeVial.ToString();

            if (LifeVial == 0)
                LifeVialButton.isEnabled = false;

            // The regen adds 20 HP per second for 5 seconds, about 100 HP in all.
            StartCoroutine(LifeVialRegen());
        }
        else
        {
            LifeVial += 1;
            LifeVial_Lbl.text = LifeVial.ToString();
            Gold -= 100;

            CheckItemPrices();
        }
    }
    public void UseJadeStone()
    {
        if (SceneManager.GetActiveScene().name != "StatScreen")
        {
            // Without a selected enemy the click does nothing and no stone is spent.
            if (BattleScreenMgt.instance.CurrentlySelectedEnemy != null)
            {
                JadeStone -= 1;
                JadeStone_Lbl.text = JadeStone.ToString();

                if (JadeStone == 0)
                    JadeStoneButton.isEnabled = false;

                BattleScreenMgt.instance.CurrentlySelectedEnemy.TriggerPlayerAttackJade();
            }
        }
        else
        {
            JadeStone += 1;
            JadeStone_Lbl.text = JadeStone.ToString();
            Gold -= 100;

            CheckItemPrices();
        }
    }
    public void UseGlidedScope()
    {
        if (SceneManager.GetActiveScene().name != "StatScreen")
        {
            if (BattleScreenMgt.instance.CurrentlySelectedEnemy != null)
            {
                GlidedScope -= 1;
                GlidedScope_Lbl.text = GlidedScope.ToString();

                if (GlidedScope == 0)
                    GlideScopeButton.isEnabled = false;

                // Resets the selected enemy's choices and gives it the first kanji of the current
                // group.
                BattleScreenMgt.instance.CurrentlySelectedEnemy.ResetChoices(true);
                BattleScreenMgt.instance.CurrentlySelectedEnemy.AssignKanji(KanjiLibrary.instance.CurrentKanjiGroup[0].Kanji);
                BattleScreenMgt.instance.CurrentlySelectedEnemy.HideUIComponent();                
            }
        }
        else
        {
            GlidedScope += 1;
            GlidedScope_Lbl.text = GlidedScope.ToString();
            Gold -= 100;

            CheckItemPrices();
        }
    }
    public void UseTeleTalism()
    {
        if (SceneManager.GetActiveScene().name != "StatScreen")
        {
            TeleTalism -= 1;
            TeleTalism_Lbl.text = TeleTalism.ToString();

            if (TeleTalism == 0)
                TeleTalismButton.isEnabled = false;

            // Costs a quarter of current HP, for example 80 becomes 60, and then clears every
            // enemy holder. No enemy needs to be selected.
            ComputedHitpoints -= ComputedHitpoints * 0.25f;

            BattleScreenMgt.instance.ClearEncounter();
        }
        else
        {
            TeleTalism += 1;
            TeleTalism_Lbl.text = TeleTalism.ToString();
            Gold -= 100;

            CheckItemPrices();
        }
    }
    IEnumerator LifeVialRegen()
    {
        float Duration = 5f;

        while (Duration > 0f)
        {
            ComputedHitpoints += 20f * Time.deltaTime;
            Duration -= Time.deltaTime;
            yield return null;

            // Checked after each frame's yield, so healing stops once the player dies.
            if (BattleScreenMgt.instance.isGameOver == true)
            {
                break;
            }
        }
    }

    /// <summary>
    /// A shop button is enabled only with at least 100 gold and stock not equal to 5. For example,
    /// 250 gold with 4 vials enables it, and 5 vials disables it.
    /// </summary>
    public void CheckItemPrices()
    {
        if (Gold < 100 || LifeVial == 5)
        {
            LifeVialButton.isEnabled = false;
        }
        else
        {
            LifeVialButton.isEnabled = true;
        }

        if (Gold < 100 || JadeStone == 5)
        {
            JadeStoneButton.isEnabled = false;
        }
        else
        {
            JadeStoneButton.isEnabled = true;
        }

        if (Gold < 100 || GlidedScope == 5)
        {
            GlideScopeButton.isEnabled = false;
        }
        else
        {
            GlideScopeButton.isEnabled = true;
        }

        if (Gold < 100 || TeleTalism == 5)
        {
            TeleTalismButton.isEnabled = false;
        }
        else
        {
            TeleTalismButton.isEnabled = true;
        }
    }

    /// <summary>
    /// Copies base stats into the Computed values. With HPToo false, current HP is kept while the
    /// other stats reset.
    /// </summary>
    public void ResetStats(bool HPToo = true)
    {
        ComputedBlock = Block;
        ComputedCritChance = CritChance;
        ComputedCritDamage = CritDamage;
        ComputedDamage = Damage;
        ComputedDefense = Defense;
        ComputedEvasion = Evasion;
        if (HPToo)
            ComputedHitpoints = Hitpoints;
        ComputedRecovery = Recovery;
    }
}
