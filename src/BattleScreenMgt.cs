/*
 * Runs a battle stage as a loop of two phases, running and fighting. While running, Update counts
 * EncounterTimer down, scrolls and loops the camera, and may regenerate the player's HP. At zero,
 * InitiateEncounter fills the enemy holders with normal enemies or a boss. Once EnemyCharacters is
 * empty, Update saves the player, may raise Tenacity and calls EndEncounter to start running
 * again. Game over is caught in UpdateEncounter and opens a delayed retry window whose buttons
 * call RetryStage or GotoStageSelect. The static instance, PlayerCharacter and
 * CurrentlySelectedEnemy are read by PlayerEntity's item methods.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class BattleScreenMgt : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last manager to wake in a scene is the one other scripts reach.
    /// </summary>
    public static BattleScreenMgt instance;

    [Header("Stage Stats")]
    public StageData StageData;

    [Header("Stage Reference")]
    public ReviewSheetMgt ReviewSheetMgt;
    public EnemyHolder[] EnemyHolders;
    public PlayerEntity[] PlayerEntities;

    public UISprite HPBar;
    public UISprite ExpBar;

    public bool isBlind;

    [HideInInspector]
    public TweenScale ItemHolder;

    [HideInInspector]
    public bool isGameOver;
    [HideInInspector]
    public bool isBoss;

    [HideInInspector]
    public PlayerEntity PlayerCharacter;
    [HideInInspector]
    public EnemyHolder CurrentlySelectedEnemy;


    [HideInInspector]
    public List<string> KanjiUsed = new List<string>();
    [HideInInspector]
    public List<string> KanjiRemaining = new List<string>();
    [HideInInspector]
    public List<EnemyEntity> EnemyCharacters = new List<EnemyEntity>();

    /// <summary>
    /// While true, the empty-enemy branch in Update does nothing, so the fight phase does not end.
    /// </summary>
    public bool ClearStage;
    /// <summary>
    /// Counts won encounters. InitiateEncounter compares it with a threshold that depends on the
    /// JLPT level to decide when the boss appears, and game over resets it to 0.
    /// </summary>
    public int Tenacity;
    public int Combo;


    /// <summary>
    /// Seconds left in the running phase. It starts at 0, so an encounter begins at once if
    /// EndEncounter leaves it unset.
    /// </summary>
    private float EncounterTimer;
    private float BossTimer;
    /// <summary>
    /// World x bounds for the camera loop, read from marker objects in Start. UpdateMovement clamps
    /// between them, so EndPoint must not exceed StartPoint.
    /// </summary>
    private float StartPoint;
    private float EndPoint;
    private bool isFight;
    private Camera StageCam;
    private Vector3 StartStageCam;
    public GameObject RetryWindow;
    private UILabel Timer_Label;
    /// <summary>
    /// Only when this is true does clearing an encounter raise Tenacity; game over sets it to
    /// false.
    /// </summary>
    public bool beatEnemy;

    void Awake()
    {
        instance = this;

        if (Audio_Mgt.instance == null)
        {
            // Creates the audio manager from Resources when the scene has none, so
            // Audio_Mgt.instance can be used from Start on.
            GameObject AudioMgt = Instantiate(Resources.Load<GameObject>("Audio_Mgt"));
            // Drops the "(Clone)" suffix that Unity adds to instantiated objects.
            AudioMgt.name = "Audio_Mgt";
        }
    }

    void Start()
    {
        if (GlobalData.isBlind >= 1)
        {
            this.isBlind = true;
        }
        else
        {
            this.isBlind = false;
        }


        // GameObject.Find only returns active objects, so every object named here must be active
        // when the scene starts.
        StageCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        StartPoint = GameObject.Find("cameraLoopStartPoint").transform.position.x;
        EndPoint = GameObject.Find("cameraLoopEndPoint").transform.position.x;

        ItemHolder = GameObject.Find("Item_Buttons").GetComponent<TweenScale>();

        RetryWindow = GameObject.Find("RetryWindow");

        // Button order matters: the first UIButton under the window retries the stage and the
        // second goes to stage select. The window is hidden only after both handlers are attached.
        EventDelegate.Add(RetryWindow.GetComponentsInChildren<UIButton>()[0].onClick, RetryStage);
        EventDelegate.Add(RetryWindow.GetComponentsInChildren<UIButton>()[1].onClick, GotoStageSelect);
        RetryWindow.SetActive(false);

        Timer_Label = GameObject.Find("Timer_Indicator").GetComponent<UILabel>();

        // Stored before InitializeStage runs, so the camera loop snaps back to where the camera
        // starts in the scene.
        StartStageCam = StageCam.transform.position;

        InitializeStage();

        // Replaces the inspector value with the bar owned by BattleUI after the stage is set up.
        HPBar = BattleUI.instance.PlayerHPBar;
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("StageSelectScreen");
        }

        // Caps any overheal, from regeneration, the life vial or lifesteal, at the maximum once
        // per frame.
        if (PlayerCharacter.ComputedHitpoints > this.PlayerCharacter.Hitpoints)
        {
            this.PlayerCharacter.ComputedHitpoints = this.PlayerCharacter.Hitpoints;
        }

        if (!this.isFight)
        {
            // When the countdown crosses zero, the encounter starts on the next frame, not on the
            // frame that crossed it.
            if (this.EncounterTimer <= 0f)
            {
                InitiateEncounter();
            }
            else
            {
                // The "0" format rounds, so 44.6 seconds shows as "45".
                Timer_Label.text = this.EncounterTimer.ToString("0");
                this.EncounterTimer -= Time.deltaTime;

                this.UpdateMovement();
            }
        }
        else
        {
            if (this.EnemyCharacters.Count == 0)
            {
                if (!ClearStage)
                {
                    // Saves the player before EndEncounter reloads the review sheet, so progress
                    // from the fight is written even if the stage is left afterwards.
                    PlayerCharacter.SaveData();

                    if (beatEnemy)
                    {
                        this.Tenacity += 1;
                    }

                    BattleUI.instance.UpdateJLPTProgress();
                    this.EndEncounter();
                }
            }
            else
            {
                UpdateEncounter();
            }
        }

        this.UpdatePlayerHP();
    }

    void UpdateMovement()
    {
        // Moves the camera along its own z axis by one unit per second. The x clamp below implies
        // this local axis points along world x.
        StageCam.transform.Translate(0, 0, Time.deltaTime);

        // The x value is taken before clamping, so reaching or passing EndPoint is still detected
        // and the camera jumps back to its start, which makes the scenery loop.
        float StartX = StageCam.transform.position.x;

        Vector3 RestrictCam = StageCam.transform.position;
        RestrictCam.x = Mathf.Clamp(RestrictCam.x, EndPoint, StartPoint);

        StageCam.transform.position = RestrictCam;

        if (StartX <= EndPoint)
        {
            StageCam.transform.position = StartStageCam;
        }

        // HP regenerates only while the review sheet is hidden. The amount is added per frame and
        // not scaled by time, so at 60 fps a Samurai gains about 1.2 HP per second and other
        // classes about 0.6.
        if (!ReviewSheetMgt.gameObject.activeSelf)
        {
            if (GlobalData.SelectedClass == "Samurai")
            {
                PlayerCharacter.ComputedHitpoints += 0.02f;
            }
            else
            {
                PlayerCharacter.ComputedHitpoints += 0.01f;
            }
        }
    }
    void UpdateEncounter()
    {
        // Runs only during a fight. isGameOver makes the death sequence run once; it stays true
        // until EndEncounter clears it.
        if (this.PlayerCharacter.HPPercentile <= 0f)
        {
            if (!this.isGameOver)
            {
                this.isGameOver = true;

                Audio_Mgt.instance.StopBGM();

                ItemHolder.PlayReverse();
                this.PlayerCharacter.ActiveAbilityButton.GetComponent<TweenScale>().PlayReverse();
                beatEnemy = false;
                // Surviving enemies keep their UI shown but lose their colliders, so they can no
                // longer be clicked after death.
                foreach (EnemyHolder Enemy in this.EnemyHolders)
                {

                    if (Enemy.EnemyEntity != null)
                    {
                        Enemy.UIComponent.SetActive(true);
                        Enemy.Collider.enabled = false;
                        Enemy.ResetExceptCorrect();

                    }
                }

                this.PlayerCharacter.ActiveAbl.StopAbility();

                // Resetting Tenacity means the boss threshold must be reached again from zero
                // after a death.
                this.Tenacity = 0;
                this.Combo = 0;

                this.PlayerCharacter.SaveData();

                Audio_Mgt.instance.PlaySFX("se_deathplayer");
                this.PlayerCharacter.ModelReference.SetBool("isDead", true);

                // The retry window opens five seconds later, after the death sound and animation
                // have begun.
                StartCoroutine(StartDelayRetryWindow());
            }
            else
            {
                if (Input.GetKeyUp(KeyCode.A))
                {                    
                }

                if (Input.GetKeyUp(KeyCode.X))
                {
                }
            }
        }
    }

    public void UpdatePlayerHP()
    {
        if (this.PlayerCharacter != null)
        {                      
            // For example, 57.6 of 120 HP shows the label "58/120".
            this.HPBar.fillAmount = this.PlayerCharacter.HPPercentile;
            BattleUI.instance.PlayerHPVal.text = PlayerCharacter.ComputedHitpoints.ToString("0") + "/" + PlayerCharacter.Hitpoints.ToString("0");            
        }
    }

    IEnumerator StartDelayRetryWindow()
    {
        yield return new WaitForSeconds(5f);
        this.RetryWindow.SetActive(true);
    }

    /// <summary>
    /// Starts a fight. Zeroing the timer and setting isFight switches Update into the fight branch.
    /// </summary>
    public void InitiateEncounter()
    {
        this.EncounterTimer = 0f;
        Timer_Label.text = string.Empty;

        this.isFight = true;

        foreach (EnemyHolder Enemy in this.EnemyHolders)
        {
            Enemy.ResetChoices(true);
        }

        // The threshold is (6 - CurrentJLPT) * 12, so the boss comes once Tenacity reaches 12 on
        // JLPT 5 and 60 on JLPT 1. Random.Range(1, 4) with integers gives 1 to 3 normal enemies.
        if (Tenacity < ((6 - KanjiLibrary.instance.CurrentJLPT) * 10) + ((6 - KanjiLibrary.instance.CurrentJLPT) * 2)) // Still have normal enemies
        {
            this.SpawnMonsters(UnityEngine.Random.Range(1, 4));
        }
        else // boss
        {
            if (KanjiLibrary.instance.CurrentJLPT != 1)
            {
                SpawnBoss();
            }
            else
            {
                // On JLPT 1 the boss needs both a stage score of at least 808 and more than 808
                // active entries; otherwise the player is sent back to stage select.
                if (GlobalData.PerStageScore["JLPT1"] >= 808 && KanjiLibrary.instance.ActiveJLPT.Count > 808)
                {
                    SpawnBoss();
                }
                else
                {
                    Application.LoadLevel("StageSelectScreen");
                }
            }
        }

        // Hides the review sheet, which also stops HP regeneration in UpdateMovement during the
        // fight.
        this.PlayerCharacter.StopRunning();
        ReviewSheetMgt.gameObject.SetActive(false);

        this.StartTweeningEncounter();
    }
    /// <summary>
    /// Returns to the running phase. InitializeStage also calls it to start the stage.
    /// </summary>
    void EndEncounter()
    {
        // SpawnBoss switched to boss music, so the stage theme is restored here.
        if (isBoss)
        {
            Audio_Mgt.instance.PlayBGM(this.StageData.StageName);
        }

        this.isFight = false;
        this.isGameOver = false;
        this.isBoss = false;

        this.ReviewSheetMgt.PopulateNewBatch();
        this.ReviewSheetMgt.gameObject.SetActive(true);

        PlayerCharacter.StartRunning();



        // Sets the running time by level: 45 seconds on JLPT 5, down to 15 on JLPT 1. Any other
        // value leaves the timer as it is.
        switch (KanjiLibrary.instance.CurrentJLPT)
        {
            case 5:
                this.EncounterTimer = 45f;
                break;
            case 4:
                this.EncounterTimer = 30f;
                break;
            case 3:
                this.EncounterTimer = 25f;
                break;
            case 2:
                this.EncounterTimer = 20f;
                break;
            case 1:
                this.EncounterTimer = 15f;
                break;
        }

        foreach (EnemyHolder Enemy in EnemyHolders)
        {
            // Puts the holders back at their tween start so the next StartTweeningEncounter can
            // scale them in again.
            Enemy.GetComponent<TweenScale>().ResetToBeginning();
        }

        // Only PlayerCharacter's ability button is null-checked here; StartTweeningEncounter and
        // the game-over branch use it without a check.
        if (this.PlayerCharacter.ActiveAbilityButton != null)
        {
            this.PlayerCharacter.ActiveAbilityButton.GetComponent<TweenScale>().PlayReverse();
            this.PlayerCharacter.ActiveAbl.StopAbility();
        }

        ItemHolder.PlayReverse();

    }

    public void ClearEncounter()
    {
        foreach (EnemyHolder Enemy in EnemyHolders)
        {
            Enemy.ClearEnemy();
        }
    }

    /// <summary>
    /// CurrentKanjiGroup must hold at least five entries. The first three go to enemies and the
    /// last two are kept in KanjiRemaining. NumberToSpawn may not exceed 3, or the number of
    /// holders if that is lower.
    /// </summary>
    private void SpawnMonsters(int NumberToSpawn)
    {
        KanjiUsed.Clear();
        KanjiUsed.Add(KanjiLibrary.instance.CurrentKanjiGroup[0].Kanji);
        KanjiUsed.Add(KanjiLibrary.instance.CurrentKanjiGroup[1].Kanji);
        KanjiUsed.Add(KanjiLibrary.instance.CurrentKanjiGroup[2].Kanji);

        KanjiRemaining.Clear();
        KanjiRemaining.Add(KanjiLibrary.instance.CurrentKanjiGroup[3].Kanji);
        KanjiRemaining.Add(KanjiLibrary.instance.CurrentKanjiGroup[4].Kanji);

        // SpawnBoss disables these two buttons, so normal fights turn them back on while stock
        // remains.
        if (PlayerCharacter.JadeStone != 0)
            PlayerCharacter.JadeStoneButton.isEnabled = true;

        if (PlayerCharacter.TeleTalism != 0)
            PlayerCharacter.TeleTalismButton.isEnabled = true;
        


        for (int i = 0; i < NumberToSpawn; i++)
        {
            // Each slot gets a random enemy prefab from the stage list, and slot i gets
            // KanjiUsed[i].
            EnemyHolders[i].LoadEnemyEntity(Instantiate(StageData.EnemyToSpawn[UnityEngine.Random.Range(0, StageData.EnemyToSpawn.Count)].gameObject).GetComponent<EnemyEntity>());
            EnemyCharacters.Add(EnemyHolders[i].EnemyEntity);
            EnemyHolders[i].AssignKanji(KanjiUsed[i]);
            EnemyHolders[i].UpdateHPUI();
        }

    }
    /// <summary>
    /// The boss always takes holder 0, and jade stone and teleport talisman are disabled for the
    /// whole boss fight.
    /// </summary>
    private void SpawnBoss()
    {
        isBoss = true;        

        PlayerCharacter.JadeStoneButton.isEnabled = false;
        PlayerCharacter.TeleTalismButton.isEnabled = false;

        EnemyHolders[0].LoadEnemyEntity(Instantiate(StageData.BossEntity.gameObject).GetComponent<EnemyEntity>());
        EnemyCharacters.Add(EnemyHolders[0].EnemyEntity);
        EnemyHolders[0].AssignKanji(KanjiLibrary.instance.GetKanji(string.Empty).Kanji);
        EnemyHolders[0].UpdateHPUI();


        // Picks the boss theme by scene name; other scene names keep the current music.
        switch (Application.loadedLevelName)
        {
            case "stage1":
                Audio_Mgt.instance.PlayBGM("Boss Fight 1");   
                break;
            case "stage2":
                Audio_Mgt.instance.PlayBGM("Boss Fight 1"); 
                break;            
            case "stage3":
                Audio_Mgt.instance.PlayBGM("Boss Fight 2"); 
                break;
            case "stage4":
                Audio_Mgt.instance.PlayBGM("Boss Fight 2"); 
                break;
            case "stage5":
                Audio_Mgt.instance.PlayBGM("Boss Fight 2"); 
                break;
        }
    }

    private void SaveData()
    {
    }

    private void StartTweeningEncounter()
    {
        // Only holders that received an enemy scale in and become clickable.
        foreach (EnemyHolder Enemy in this.EnemyHolders)
        {
            if (Enemy.EnemyEntity != null)
            {
                Enemy.GetComponent<TweenScale>().PlayForward();
                Enemy.Collider.enabled = true;
            }
        }

        this.PlayerCharacter.ActiveAbilityButton.GetComponent<TweenScale>().PlayForward();

        ItemHolder.PlayForward();
    }

    /// <summary>
    /// Clears every holder and revives the model. LoadData then restores saved stats and refills
    /// ComputedHitpoints before the stage music starts again. isGameOver stays true until the next
    /// EndEncounter.
    /// </summary>
    public void RetryStage()
    {
        this.ClearStage = false;

        this.ClearEncounter();
        this.PlayerCharacter.ModelReference.SetBool("isDead", false);

        this.PlayerCharacter.LoadData();
        this.RetryWindow.SetActive(false);

        Audio_Mgt.instance.ForcePlayBgm(this.StageData.StageName);
    }
    public void GotoStageSelect()
    {
        Audio_Mgt.instance.StopBGM();
        Application.LoadLevel("StageSelectScreen");
    }

    /// <summary>
    /// Keeps the PlayerEntity whose object name matches the saved class and destroys the others.
    /// PlayerCharacter is set only if one name matches, and Update reads it every frame.
    /// </summary>
    public void InitializeStage()
    {
        foreach (PlayerEntity Player in PlayerEntities)
        {
            if (PlayerPrefs.GetString("Class") == Player.name)
            {
                Player.gameObject.SetActive(true);
                this.PlayerCharacter = Player;

                PlayerCharacter.LoadData();
            }
            else
            {
                Destroy(Player.gameObject);
            }
        }

        BattleUI.instance.UpdateJLPTProgress();
        // Starts the stage in the running phase with the timer for the current JLPT level.
        this.EndEncounter();

        Audio_Mgt.instance.PlayBGM(this.StageData.StageName);
    }

    /// <summary>
    /// Hides every holder's UI and then shows the one on the passed object, which must carry an
    /// EnemyHolder.
    /// </summary>
    public void SelectEnemyPosition(GameObject EnemyPosition)
    {
        foreach (EnemyHolder EH in EnemyHolders)
        {
            EH.HideUIComponent();
        }

        EnemyHolder CurrentEH = EnemyPosition.GetComponent<EnemyHolder>();
        CurrentEH.ShowUIComponent();
    }

    public void TriggerAbility()
    {
        PlayerCharacter.ActiveAbl.ActivateAbility();
    }
}
