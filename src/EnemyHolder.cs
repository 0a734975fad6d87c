/*
 * Runs one enemy slot in a battle: it holds the loaded enemy entity, shows its kanji and HP bar,
 * and asks a multiple-choice quiz on the kanji's meaning. AssignKanji puts a meaning of the
 * enemy's kanji on one label chosen at random and fills the others with meanings of three distinct
 * random kanji from the current JLPT database. A clicked label goes through TriggerPlayerAttack to
 * a coroutine that either lands the player's attack and deals a new kanji or lets the enemy strike
 * back. New kanji come from the KanjiRemaining and KanjiUsed lists shared on BattleScreenMgt. Each
 * frame, Update matches the collider and HP display to whether an entity is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class EnemyHolder : MonoBehaviour
{
  [Header("Reference Objects")] 
  public GameObject UIComponent;
  public GameObject KanjiBall;
  public UISprite HPBar;
  public UISprite ActionBar;
  public KanjiData ThisEnemyKanji;
  public UILabel KanjiLabel;
  public UILabel[] MeaningLabels;
  public FX_Handler FXHandler_Ref;
  public UILabel DaCorrectAnsa;
  public TweenPosition TweenIdle;
  public TweenPosition TweenAtk;
  /// <summary>
  /// Set by AssignKanji to the label with the right meaning; TriggerAttackAnimation compares the
  /// clicked label against it by reference.
  /// </summary>
  [HideInInspector] public UILabel CorrectLabel;
  [HideInInspector] public BoxCollider Collider;
  [HideInInspector] public EnemyEntity EnemyEntity;
  [HideInInspector] public FX_Handler PEntity_Handler;
  private Coroutine RoutineRef;

  void Start()
  {
    Collider = GetComponent<BoxCollider>();
    // Found by object name once. TriggerPlayerAttackWrong uses this handler to show the damage the
    // enemy deals to the player.
    PEntity_Handler = GameObject.Find("PEntity_Handler").GetComponent<FX_Handler>();
    foreach (var L in MeaningLabels)
    {
      // Stops NGUI from resizing the label colliders, whose center and size ShowUIComponent sets
      // by hand.
      L.autoResizeBoxCollider = false;
    }

    // The slot number comes from the object's name, checked in order. A name containing both "1"
    // and "2" takes slot 1, and a name with neither keeps the HPBar set in the Inspector.
    if (name.Contains("1"))
    {
      HPBar = BattleUI.instance.HPBar1;
    }
    else if (name.Contains("2"))
    {
      HPBar = BattleUI.instance.HPBar2;
    }
    else if(name.Contains("3"))
    {
      HPBar = BattleUI.instance.HPBar3;
    }
  }

  void Update()
  {
    // Entity gone while the slot is still clickable: disable clicks and hide the ball and quiz.
    // The collider check makes this run only on the change, not every frame.
    if (EnemyEntity == null && Collider.enabled == true)
    {
      Collider.enabled = false;
      HideKanjiBall();
      HideUIComponent();
    }

    // Clicks come back once an entity is present, but not after game over.
    if (EnemyEntity != null && Collider.enabled == false && !BattleScreenMgt.instance.isGameOver)
    {
      Collider.enabled = true;
    }

    UpdateHPUI();
  }
  /// <summary>
  /// Opens the quiz for this enemy, makes it the selected enemy on BattleScreenMgt, then plays the
  /// kanji's readings.
  /// </summary>
  public void ShowUIComponent()
  { 
    UIComponent.SetActive(true);
    BattleScreenMgt.instance.CurrentlySelectedEnemy = this;
    foreach (var UL in MeaningLabels)
    {
      // Collider placement depends on the label name, compared case-insensitively.
      if (UL.name.ToLower().Contains("left"))
      {
        UL.GetComponent<BoxCollider>().center = new Vector3(-80, 0, 0);
      }
      else
      {
        UL.GetComponent<BoxCollider>().center = new Vector3(80, 0, 0);
      }
      UL.GetComponent<BoxCollider>().size = new Vector3(200, 150,0);
    }

    // Normal fights look the kanji up in the current group by its label text; boss fights use
    // GetKanji, the same split AssignKanji uses.
    if (BattleScreenMgt.instance.isBoss == false)
    {
      FXHandler_Ref.Trigger_ReadingFX2(KanjiLibrary.instance.CurrentKanjiGroup.Find(KData => KData.Kanji==KanjiLabel.text).Reading);
    }
    else
    {
      FXHandler_Ref.Trigger_ReadingFX2(KanjiLibrary.instance.GetKanji(KanjiLabel.text).Reading);
    }
  }
  public void HideUIComponent()
  {
    UIComponent.SetActive(false);
    // Clears the selection only if it still points here, so hiding one slot does not drop another
    // enemy's selection.
    if (BattleScreenMgt.instance.CurrentlySelectedEnemy != null &&
        BattleScreenMgt.instance.CurrentlySelectedEnemy == this)
    {
      BattleScreenMgt.instance.CurrentlySelectedEnemy = null;
    }
  }
  public void ShowKanjiBall()
  {
    KanjiBall.gameObject.SetActive(true);
    HPBar.gameObject.SetActive(true);
  }
  public void HideKanjiBall()
  {
    KanjiBall.gameObject.SetActive(false);
    HPBar.gameObject.SetActive(false);
  }
  /// <summary>
  /// Links entity and holder both ways. It parents the entity under the attack tween, so
  /// TweenAttackAnim moves it, then resets its local position, scale and action timer.
  /// </summary>
  public void LoadEnemyEntity(EnemyEntity Entity)
  {
    EnemyEntity = Entity;
    Entity.EHolder = this;
    Entity.transform.SetParent(TweenAtk.transform,false);
    Entity.transform.localPosition = Vector3.zero;
    Entity.transform.localScale = Vector3.one;
    // Starts the timer full, so UpdateHPUI's ratio CurrentAction_Time / Action_Time reads 1.
    EnemyEntity.CurrentAction_Time = EnemyEntity.Action_Time;
  }

  /// <summary>
  /// EnemyEntity must already be loaded, since its isBoss flag is read below.
  /// </summary>
  public void AssignKanji(string Kanji)
  {
    KanjiLabel.text = Kanji;
    KanjiData CorrectEnemyKanji = null;
    List<KanjiData> TempEncounteredKanji = new List<KanjiData>();
    if (EnemyEntity.isBoss == false)
    {
      CorrectEnemyKanji = KanjiLibrary.instance.CurrentKanjiGroup.Find(KData => KData.Kanji==Kanji);
    }
    else
    {
      CorrectEnemyKanji = KanjiLibrary.instance.GetKanji(Kanji);
    }
    
    List<string> TempEncounteredMeanings = new List<string>();
    // Draws until three distractors are kept. Each must be new, must not be the answer (compared
    // by reference), and must share no converted meaning with the distractors already kept.
    while (TempEncounteredKanji.Count < 3)
    {
      KanjiData RandomKanji = null;
      switch (KanjiLibrary.instance.CurrentJLPT)
      {
        case 5:
          // The int Range max is exclusive, so Count draws every entry. For a list of 10, indices
          // 0..9 are drawn.
          RandomKanji = KanjiLibrary.instance.DB5[UnityEngine.Random.Range(0,KanjiLibrary.instance.DB5.Count)];
          break;
        case 4:
          RandomKanji = KanjiLibrary.instance.DB4[UnityEngine.Random.Range(0,KanjiLibrary.instance.DB4.Count)];
          break;
        case 3:
          RandomKanji = KanjiLibrary.instance.DB3[UnityEngine.Random.Range(0,KanjiLibrary.instance.DB3.Count)];
          break;
        case 2:
          RandomKanji = KanjiLibrary.instance.DB2[UnityEngine.Random.Range(0,KanjiLibrary.instance.DB2.Count)];
          break;
        case 1:
          RandomKanji = KanjiLibrary.instance.DB1[UnityEngine.Random.Range(0,KanjiLibrary.instance.DB1.Count)];
          break;
      }

      if (!TempEncounteredKanji.Exists(u => u.Kanji == RandomKanji.Kanji) && CorrectEnemyKanji!=RandomKanji && !RandomKanji.ConvertedMeaning.Intersect(TempEncounteredMeanings).Any())
      {
        TempEncounteredKanji.Add(RandomKanji);
        // Merges the new meanings into the seen set without duplicates: seen {fire} plus {water,
        // river} gives {fire, water, river}.
        var ConvertedMeaningTMP = new List<string>(TempEncounteredMeanings);
        ConvertedMeaningTMP.AddRange(RandomKanji.ConvertedMeaning);
        TempEncounteredMeanings = ConvertedMeaningTMP.Distinct().ToList();
      }
    }
    
    // Set the correct one.
    CorrectLabel = MeaningLabels[UnityEngine.Random.Range(0,MeaningLabels.Length)];
    // The correct label shows one random sense of the answer's Meaning through SortMeaning. Wrong
    // labels use ConvertedMeaning entries instead.
    CorrectLabel.text = KanjiLibrary.EncolorBB(CorrectEnemyKanji, SortMeaning(CorrectEnemyKanji.Meaning), false);
    List<UILabel> WrongLabels = new List<UILabel>();
    // Collects the other labels in array order.
    for (int i = 0; i < MeaningLabels.Length; i++)
    {
      if (MeaningLabels[i] != CorrectLabel)
      {
        WrongLabels.Add(MeaningLabels[i]);
      }
    }

    foreach (var WL in WrongLabels)
    {
      // The n-th wrong label takes the n-th distractor. With four labels and the correct one at
      // index 1, labels 0, 2 and 3 get distractors 0, 1 and 2. Only three distractors exist, so at
      // most four labels can be filled.
      var TempKanji = TempEncounteredKanji[WrongLabels.IndexOf(WL)];
      // As above, Count with exclusive Range can draw every converted meaning.
      WL.text = KanjiLibrary.EncolorBB(TempKanji, TempKanji.ConvertedMeaning[UnityEngine.Random.Range(0,TempKanji.ConvertedMeaning.Count)], false);
    }

    // Stored last; ResetExceptCorrect uses it to colour the revealed answer.
    ThisEnemyKanji = CorrectEnemyKanji;
  }

  /// <summary>
  /// Returns one ';'-separated sense at random, trimmed: "big; large " can give "large". A string
  /// with no ';' comes back whole and trimmed.
  /// </summary>
  public string SortMeaning(string MeaningStr)
  {
    var MeaningVar= MeaningStr.Trim();
    if (MeaningVar.Contains(";"))
    {
      var StrArray = MeaningVar.Split(';');
      MeaningVar = StrArray[UnityEngine.Random.Range(0,StrArray.Length)].Trim();
    }
    
    return MeaningVar;
  }

  /// <summary>
  /// Picks one '・'-separated reading at random and converts it to romaji unless blind mode is on.
  /// Unlike SortMeaning, it does not trim.
  /// </summary>
  public string SortReading(string ReadingStr)
  {
    var ReadingVar = ReadingStr;

    if (ReadingVar.Contains("・"))
    {
      var ReadArray = ReadingVar.Split('・');
      ReadingVar = ReadArray[UnityEngine.Random.Range(0, ReadArray.Length)];
    }

    if (BattleScreenMgt.instance.isBlind == false)
    {
      ReadingVar = KanjiLibrary.instance.ConvertToRomaji(ReadingVar);
    }

    return ReadingVar;
  }

  /// <summary>
  /// Entry point for a clicked choice. The GameObject must carry a UILabel, which the coroutine
  /// compares with CorrectLabel.
  /// </summary>
  public void TriggerPlayerAttack(GameObject Choice)
  {
    UILabel ChoiceSelected = Choice.GetComponent<UILabel>();
    StartCoroutine(TriggerAttackAnimation(ChoiceSelected));
  }

  /// <summary>
  /// Removes the entity through KillSelfSp and hides the slot at once instead of waiting for
  /// Update, then rewinds the scale tween to its start.
  /// </summary>
  public void ClearEnemy()
  {
    if (EnemyEntity != null)
    {
      EnemyEntity.KillSelfSp();
    }

    Collider.enabled = false;
    HideKanjiBall();
    HideUIComponent();
    GetComponent<TweenScale>().ResetToBeginning();
  }

  /// <summary>
  /// Answers for the player and shows the correct text as FX. A non-boss enemy drops to zero
  /// hitpoints and dies; a boss with hitpoints left gets a new kanji from the shared pool.
  /// </summary>
  public void TriggerPlayerAttackJade() 
  {
    // Read before ResetExceptCorrect, which blanks every label.
    string AnswerText = CorrectLabel.text;
    ResetExceptCorrect();
    FXHandler_Ref.Trigger_FX("-" + AnswerText);
    if (EnemyEntity.isBoss==false)
    {
      EnemyEntity.ComputedHitpoints = 0;
    }
    if (EnemyEntity.ComputedHitpoints > 0) 
    {
      // Only a new question clears the shown answer and makes the choices clickable again.
      ResetChoices(true);
      string kanji = string.Empty;
      // When the pool is empty, every group kanji not in KanjiUsed goes back into KanjiRemaining.
      if (BattleScreenMgt.instance.KanjiRemaining.Count == 0)
      {
        foreach (var KData in KanjiLibrary.instance.CurrentKanjiGroup)
        {
          if (!BattleScreenMgt.instance.KanjiUsed.Contains(KData.Kanji))
          {
            BattleScreenMgt.instance.KanjiRemaining.Add(KData.Kanji);
          }
        }
      }

      kanji = BattleScreenMgt.instance.KanjiRemaining[
        UnityEngine.Random.Range(0,BattleScreenMgt.instance.KanjiRemaining.Count)];
      // Swaps this enemy's old kanji for the new one in KanjiUsed, so the next refill adds the old
      // kanji back and leaves the new one out.
      for (int i = 0; i < BattleScreenMgt.instance.KanjiUsed.Count; i++)
      {
        if (BattleScreenMgt.instance.KanjiUsed[i] == KanjiLabel.text)
        {
          BattleScreenMgt.instance.KanjiUsed[i] = kanji;
        }
      }
      BattleScreenMgt.instance.KanjiRemaining.Remove(kanji);
      AssignKanji(kanji);
    }
    else 
    {
      // The entity is nulled after KillSelf, so Update hides the slot on the next frame.
      EnemyEntity.KillSelf();
      EnemyEntity = null;
    }
    HideUIComponent();
  }
  
  IEnumerator TriggerAttackAnimation(UILabel ChoiceSelected)
  {
    if (ChoiceSelected == CorrectLabel) //Attack Animation
      {
        TriggerPlayerAttackCorrect();
        // Sets the Animator bool for the player's class. Names are matched literally: any other
        // name sets nothing, and the wait loop below ends after one pass.
        switch (BattleScreenMgt.instance.PlayerCharacter.name)
        {
          case "Ronin":
            BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool("isRonin",true);
            break;
          case "Samurai":
            BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool("isSamurai",true);
            break;
          case "Shinobi":
            BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool("isShinobi",true);
            break;
          case "Kannushi":
            BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool("isKannushi",true);
            break;
        }

        // Waits one frame-length delay at a time until the class bool is cleared again.
        var AnimCheck = false;
        do
        {
          yield return  new WaitForSeconds(Time.deltaTime);
          switch (BattleScreenMgt.instance.PlayerCharacter.name)
          {
            case "Ronin":
              AnimCheck = BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool("isRonin");
              break;
            case "Samurai":
              AnimCheck = BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool("isSamurai");
              break;
            case "Shinobi":
              AnimCheck = BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool("isShinobi");
              break;
            case "Kannushi":
              AnimCheck = BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool("isKannushi");
              break;
          }
        } while (AnimCheck);
      }
      else
      {
        // Wrong answer: the enemy lunges for 0.1 s and returns, its attack is applied, and the
        // coroutine waits while the player's isHit flag stays set.
        TweenAttackAnim();
        yield return new WaitForSeconds(0.1f);
        TweenIdleAnim();
        TriggerPlayerAttackWrong();
        BattleScreenMgt.instance.PlayerCharacter.ModelReference.SetBool("isHit",true);
        while (BattleScreenMgt.instance.PlayerCharacter.ModelReference.GetBool("isHit"))
        {
          yield return new WaitForSeconds(Time.deltaTime);
        }
      }
  }

  /// <summary>
  /// Order matters here. Choices are blanked and locked before the attack, then re-enabled empty;
  /// AssignKanji refills them only if the enemy survives.
  /// </summary>
  private void TriggerPlayerAttackCorrect()
  {
    BattleScreenMgt.instance.Combo++;
    KanjiLibrary.AddKanji(KanjiLabel.text);
    BattleUI.instance.UpdateJLPTProgress();
    ResetChoices(false);
    var Result = BattleScreenMgt.instance.PlayerCharacter.Attack(EnemyEntity.gameObject);
    // Resets the enemy's action timer unless the result is "Blocked" or "Evaded". A Samurai resets
    // it either way, since && binds tighter than ||.
    if (Result != "Blocked" && Result != "Evaded" || BattleScreenMgt.instance.PlayerCharacter.name=="Samurai")
    {
      EnemyEntity.CurrentAction_Time = EnemyEntity.Action_Time;
    }

    FXHandler_Ref.DisplayDamage("-"+Result);
    ResetChoices(true);
    if (EnemyEntity.ComputedHitpoints > 0)
    {
      string kanji = String.Empty;
      // Normal fights deal from the shared pool as TriggerPlayerAttackJade does; bosses take the
      // kanji GetKanji returns when called with an empty string.
      if (BattleScreenMgt.instance.isBoss == false)
      {
        if (BattleScreenMgt.instance.KanjiRemaining.Count == 0)
        {
          foreach (var KData in KanjiLibrary.instance.CurrentKanjiGroup)
          {
            if (!BattleScreenMgt.instance.KanjiUsed.Contains(KData.Kanji))
            {
              BattleScreenMgt.instance.KanjiRemaining.Add(KData.Kanji);
            }
          }
        }

        kanji = BattleScreenMgt.instance.KanjiRemaining[
          UnityEngine.Random.Range(0,BattleScreenMgt.instance.KanjiRemaining.Count)];
        for (int i = 0; i < BattleScreenMgt.instance.KanjiUsed.Count; i++)
        {
          if (BattleScreenMgt.instance.KanjiUsed[i] == KanjiLabel.text)
          {
            BattleScreenMgt.instance.KanjiUsed[i] = kanji;
          }
        }

        BattleScreenMgt.instance.KanjiRemaining.Remove(kanji);
      }
      else
      {
        kanji = KanjiLibrary.instance.GetKanji(String.Empty).Kanji;
      }

      BattleScreenMgt.instance.beatEnemy = true;
      AssignKanji(kanji);
    }
    else
    {
      // On a kill, gold is added and saved before the entity is killed and released.
      BattleScreenMgt.instance.PlayerCharacter.Gold += EnemyEntity.Gold;
      BattleScreenMgt.instance.PlayerCharacter.SaveData();
      EnemyEntity.KillSelf();
      if (EnemyEntity.isBoss == true)
      {
        BattleScreenMgt.instance.ClearStage = true;
        // Counter per JLPT level in PlayerPrefs: the first boss kill at a level stores 1, and each
        // later one adds 1, so a stored 2 becomes 3.
        if (PlayerPrefs.HasKey("N" + KanjiLibrary.instance.CurrentJLPT + "BD") == false)
        {
          PlayerPrefs.SetInt("N" + KanjiLibrary.instance.CurrentJLPT + "BD",1);
        }
        else
        {
          var bdval = PlayerPrefs.GetInt("N" + KanjiLibrary.instance.CurrentJLPT + "BD");
          PlayerPrefs.SetInt("N" + KanjiLibrary.instance.CurrentJLPT + "BD",bdval+1);
        }

        BattleScreenMgt.instance.Tenacity = 0;
      }
      EnemyEntity = null;
    }
    BattleUI.instance.UpdateJLPTProgress();
    HideUIComponent();
  }

  /// <summary>
  /// Called each frame from Update. With no entity it changes nothing, so the bars keep their last
  /// values. ToString("0") rounds, so 12.6 of 40 shows "13/40".
  /// </summary>
  public void UpdateHPUI()
  {
    if (EnemyEntity != null)
    {
      HPBar.fillAmount = EnemyEntity.HPPercentile;
      ActionBar.fillAmount = EnemyEntity.CurrentAction_Time / EnemyEntity.Action_Time;
      if (name.Contains("1"))
      {
        BattleUI.instance.HPVal1.text = EnemyEntity.ComputedHitpoints.ToString("0") + "/" + EnemyEntity.Hitpoints.ToString("0");
      }
      else if (name.Contains("2"))
      {
        BattleUI.instance.HPVal2.text = EnemyEntity.ComputedHitpoints.ToString("0") + "/" + EnemyEntity.Hitpoints.ToString("0");
      }
      else if(name.Contains("3"))
      {
        BattleUI.instance.HPVal3.text = EnemyEntity.ComputedHitpoints.ToString("0") + "/" + EnemyEntity.Hitpoints.ToString("0");
      }
    }
  }
  
  /// <summary>
  /// Breaks the combo, lets the enemy attack the player and lowers this kanji's score. An entry
  /// reaching 0 or below is removed, so a score of 1 drops to 0 and the entry goes.
  /// </summary>
  private void TriggerPlayerAttackWrong()
  {
    BattleScreenMgt.instance.Combo = 0;
    string DamageStuff = String.Empty;
    if (EnemyEntity != null)
    {
      // The flag passed to Attack depends on whether Action_Time is 6 or less.
      if (EnemyEntity.Action_Time <= 6)
      {
        DamageStuff = EnemyEntity.Attack(BattleScreenMgt.instance.PlayerCharacter.gameObject,true);
      }
      else
      {
        DamageStuff = EnemyEntity.Attack(BattleScreenMgt.instance.PlayerCharacter.gameObject,false);
      }

      PEntity_Handler.Trigger_FX("-"+DamageStuff);
    }
    var KInst = GlobalData.KanjiScores.Find(u => u.Kanji==KanjiLabel.text);
    if (KInst != null)
    {
      KInst.Score--;
      if (KInst.Score <= 0)
      {
        GlobalData.KanjiScores.Remove(KInst);
      }
    }

    BattleUI.instance.UpdateJLPTProgress();
  }

  /// <summary>
  /// Blanks every choice and the revealed answer, then sets whether the choices take clicks.
  /// </summary>
  public void ResetChoices(bool isEnabled)
  {
    foreach (var ML in MeaningLabels)
    {
      ML.text = String.Empty;
      DaCorrectAnsa.text = String.Empty;
      ML.GetComponent<BoxCollider>().enabled = isEnabled;
    }
  }
  /// <summary>
  /// Copies the correct text into DaCorrectAnsa before blanking and locking all choices, so only
  /// the answer stays visible.
  /// </summary>
  public void ResetExceptCorrect()
  {
    if (CorrectLabel != null)
    {
      DaCorrectAnsa.text = KanjiLibrary.EncolorBB(ThisEnemyKanji, CorrectLabel.text, false);
    }
    
    foreach (var ML in MeaningLabels)
    {
      ML.text = String.Empty;
      ML.GetComponent<BoxCollider>().enabled = false;
    }
  }

  /// <summary>
  /// Stops the idle tween and plays the attack tween that LoadEnemyEntity parented the entity
  /// under; TweenIdleAnim reverses both steps.
  /// </summary>
  public void TweenAttackAnim()
  {
      TweenIdle.enabled = false;
      TweenAtk.PlayForward();
  }
  
  public void TweenIdleAnim()
  {      
      TweenIdle.enabled = true;
      TweenAtk.PlayReverse();
  }
}
