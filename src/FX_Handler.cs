/*
 * Plays feedback on one NGUI label and a particle system: floating and fading text, a damage
 * number, or a kanji's readings shown one after another. Trigger_FX and both reading triggers
 * store their coroutine in RoutineRef and stop the stored one first, so only one of them runs at a
 * time. Start takes the position, scale and alpha tweens from Reading_Text, and isPlaying is set
 * when a coroutine begins and cleared at its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FX_Handler : MonoBehaviour
{
    [Header("Material Reference")]
    public List<ParticleSystem> PSystemList = new List<ParticleSystem>();
    public ParticleSystem FX_Play;
    public UILabel Reading_Text;
    public TweenPosition positioner;
    public TweenScale scaler;
    public TweenAlpha fader;
    public UILabel DamageLabel;
    [HideInInspector] public bool isPlaying = false;
    private String CurrentShowTime;
 
    public Coroutine RoutineRef;
 
    void Start()
    {
        // With a particle list, the effect is the one named after the saved "Class" preference, or
        // null if none matches. Without a list, the Inspector's FX_Play is kept and set not to
        // play on awake.
        if (PSystemList.Count != 0)
        {
            FX_Play = PSystemList.Find(P => P.name==PlayerPrefs.GetString("Class"));
        }
        else
        {
            FX_Play.playOnAwake = false;
        }
        // These replace any tweens assigned in the Inspector.
        fader = Reading_Text.GetComponent<TweenAlpha>();
        scaler = Reading_Text.GetComponent<TweenScale>();
        positioner = Reading_Text.GetComponent<TweenPosition>();
    }

    void Update()
    {
 
    }
 
    public void Trigger_FX(string ReadingStr)
    {
        if (RoutineRef != null)
        {
            StopCoroutine(RoutineRef);
        }
        RoutineRef = StartCoroutine(StartTrigger_FX(ReadingStr));
    }

    public void DisplayDamage(string DamageStr)
    {
        StartCoroutine(DispDmg(DamageStr));
    }

    /// <summary>
    /// Stops the stored routine but is not stored itself, so a later trigger cannot stop it. The
    /// number shows for 0.5 s, fades and rises for another 0.5 s, then is blanked.
    /// </summary>
    public IEnumerator DispDmg(string DamageStr)
    {
        if (RoutineRef != null)
        {
            StopCoroutine(RoutineRef);
        }
        DamageLabel.GetComponent<TweenAlpha>().ResetToBeginning();
        DamageLabel.GetComponent<TweenPosition>().ResetToBeginning();
        DamageLabel.text = DamageStr;
        isPlaying = true;
        FX_Play.Play();
        FX_Play.startLifetime = FX_Play.startLifetime;
        yield return new WaitForSeconds(0.5f);
        DamageLabel.GetComponent<TweenAlpha>().PlayForward();
        DamageLabel.GetComponent<TweenPosition>().PlayForward();
        yield return new WaitForSeconds(0.5f);
        DamageLabel.text = String.Empty;
        isPlaying = false;
    }
    public void Trigger_ReadingFX(string ReadingStr)
    {
        if (RoutineRef != null)
        {
            StopCoroutine(RoutineRef);
        }
        RoutineRef = StartCoroutine(StartTrigger_ReadingFX(ReadingStr));
    }
    public void Trigger_ReadingFX2(string ReadingStr)
    {
        if (RoutineRef != null)
        {
            StopCoroutine(RoutineRef);
        }
        RoutineRef = StartCoroutine(StartTrigger_ReadingFX2(ReadingStr));
    }

    /// <summary>
    /// Waits out the particle effect, then shows at most four '・'-separated readings, each for one
    /// scale-tween duration: "a・b・c・d・e" shows a to d. Readings become romaji unless blind mode is
    /// on.
    /// </summary>
    public IEnumerator StartTrigger_ReadingFX(string ReadingStr)
    { 
        ResetTweens();
        isPlaying = true;
        FX_Play.Play();
        FX_Play.startLifetime = FX_Play.startLifetime;
        yield return new WaitForSeconds(FX_Play.duration);
        int i = 0;
        foreach (var ReadStr in ReadingStr.Split('・'))
        {
            if (i < 4)
            {
                scaler.ResetToBeginning();
                if (BattleScreenMgt.instance.isBlind==false)
                {
                    SwapText(KanjiLibrary.instance.ConvertToRomaji(ReadStr));
                }
                else
                {
                    SwapText(ReadStr);
                }
                scaler.PlayForward();
                yield return new WaitForSeconds(scaler.duration);
                Reading_Text.text = String.Empty;
                ResetTweens();
                i++;
            }
            else
            {
                break;
            }
        }
        isPlaying = false; 
    }
    /// <summary>
    /// Same as StartTrigger_ReadingFX without the particle lead-in, so readings appear at once when
    /// an enemy is selected.
    /// </summary>
    public IEnumerator StartTrigger_ReadingFX2(string ReadingStr)
    { 
        ResetTweens();
        isPlaying = true;
        int i = 0;
        foreach (var ReadStr in ReadingStr.Split('・'))
        {
            if (i < 4)
            {
                scaler.ResetToBeginning();
                if (BattleScreenMgt.instance.isBlind==false)
                {
                    SwapText(KanjiLibrary.instance.ConvertToRomaji(ReadStr));
                }
                else
                {
                    SwapText(ReadStr);
                }
                scaler.PlayForward();
                yield return new WaitForSeconds(scaler.duration);
                Reading_Text.text = String.Empty;
                ResetTweens();
                i++;
            }
            else
            {
                break;
            }
        }
        isPlaying = false; 
    }

    public void SwapText(string ReadingStr)
    {
        Reading_Text.text = ReadingStr;
    }
 
    /// <summary>
    /// Shows the text, waits out the particle effect, then plays the move and fade together and
    /// blanks the label after the fade's duration.
    /// </summary>
    private IEnumerator StartTrigger_FX(string ReadingStr)
    {
        SwapText(ReadingStr);
        ResetTweens();
        isPlaying = true;
        FX_Play.Play();
        FX_Play.startLifetime = FX_Play.startLifetime;
        yield return new WaitForSeconds(FX_Play.duration);
        if (positioner != null)
        {
            positioner.PlayForward();    
        }
        
        if (fader != null)
        {
            fader.PlayForward();    
        }
        // Reads fader.duration even when fader is null, which would throw despite the guard
        // above.
        yield return new WaitForSeconds(fader.duration);
        Reading_Text.text = String.Empty;
        ResetTweens();
        isPlaying = false;
    }
    
    /// <summary>
    /// Rewinds each tween to its start, skipping any that is missing.
    /// </summary>
    public void ResetTweens()
    {
        if (scaler != null)
        {
            scaler.ResetToBeginning();    
        }
        if (positioner != null)
        {
            positioner.ResetToBeginning();    
        }
        if (fader != null)
        {
            fader.ResetToBeginning();    
        }
    }
}
