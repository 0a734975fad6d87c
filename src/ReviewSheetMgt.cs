/*
 * Builds the kanji group for the next battle and writes a review sheet for it into one NGUI label.
 * PopulateNewBatch refills KanjiLibrary's CurrentKanjiGroup, seeding it with low-score kanji once
 * most of the active level scores 5 or more. It then lists each kanji with its senses grouped by
 * word class and up to four readings. hideThis closes the sheet and starts the encounter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ReviewSheetMgt : MonoBehaviour
{
    public UILabel ReviewLabel;
    public bool isReviewMode;

    void Awake()
    {
    }
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Closing the sheet is what starts the battle.
    /// </summary>
    public void hideThis()
    {
        gameObject.SetActive(false);
        BattleScreenMgt.instance.InitiateEncounter();
    }

    public void PopulateKatakana()
    {
    }
    
    public void PopulateHiragana()
    {
    }

    /// <summary>
    /// Clears and rebuilds the group. The loop bound is &lt;= ItemCount, so the group always ends
    /// with five entries: from 0 it adds five, and after two seeds it adds three.
    /// </summary>
    public void PopulateNewBatch()
    {
        KanjiLibrary.instance.CurrentKanjiGroup.Clear();
        var ItemCount = 4;
        var CurKanjiCount = 0;
        var RemainingKanji = string.Empty;
        // Counts active kanji with a score of at least 5 and joins all the others into one string,
        // which is read back later one char at a time.
        foreach (var K in KanjiLibrary.instance.ActiveJLPT)
        {
            if (GlobalData.KanjiScores.Exists(u=>u.Kanji==K.Kanji && u.Score>=5))
            {
                CurKanjiCount++;
            }
            else
            {
                RemainingKanji += K.Kanji;
            }
        }
        // At 90% or more qualifying, the first one or two remaining kanji are seeded; with 20
        // active kanji, 18 must qualify.
        if (CurKanjiCount >= KanjiLibrary.instance.ActiveJLPT.Count * 0.9f)
        {
            for (int i = 0; i < Mathf.Min(RemainingKanji.Length,2); i++)
            {
                var K=KanjiLibrary.instance.GetKanji(RemainingKanji[i].ToString());
                KanjiLibrary.instance.CurrentKanjiGroup.Add(K);
            }
        }
        for (int i = KanjiLibrary.instance.CurrentKanjiGroup.Count; i <= ItemCount; i++)
        {
            var GeneratedKanji = KanjiLibrary.instance.GetKanji(string.Empty);

            var KanjiExists = false;
            // A draw that is a remaining kanji not yet in the group is kept as it is. Any other
            // draw is redrawn until it is not already in the group.
            for (int j = 0; j < RemainingKanji.Length; j++)
            {
                if (GeneratedKanji.Kanji==RemainingKanji[j].ToString() && !KanjiLibrary.instance.CurrentKanjiGroup.Exists(u=>u.Kanji==GeneratedKanji.Kanji))
                {
                    KanjiExists = true;
                }
            }
            
            if (KanjiExists==false)    
            {
                while (KanjiLibrary.instance.CurrentKanjiGroup.Exists(u => u.Kanji == GeneratedKanji.Kanji))
                {
                    GeneratedKanji = KanjiLibrary.instance.GetKanji(string.Empty);
                }    
            }
            
            KanjiLibrary.instance.CurrentKanjiGroup.Add(GeneratedKanji);
        }
        ReviewLabel.text = string.Empty;
        var TempStr = string.Empty;
        foreach (var KD in KanjiLibrary.instance.CurrentKanjiGroup)
        {
            // [sub] opens NGUI subscript for the senses and readings; [/sub] closes it at the end
            // of the entry.
            TempStr += (KD.Kanji + " : " + "[sub]");
            var RItemsCount = 1;
            // Readings are capped at four, so a kanji with six lists four.
            var ReadingCount = KD.Reading.Split('・').Length;
            if (ReadingCount >= 4)
            {
                ReadingCount = 4;
            }

            var STR_BreakList = new List<string>();
            // With Concise set, senses are grouped by word class; without it, the raw Meaning is
            // printed.
            if (!String.IsNullOrEmpty(KD.Concise))
            {
                // This kanji's senses start here; any ';' before belongs to an earlier kanji.
                var MeaningStart = TempStr.Length;
                // Concise senses print in bold, which means closing and reopening the subscript
                // around each one.
                var ConciseArr = KD.Concise.Split(';');
                foreach (var Conc in ConciseArr)
                {
                    STR_BreakList.Add(Conc.Trim());
                }
                
                var mArray = KD.Meaning.Split(';');
                // For each sense in Meaning order, each word-class list is scanned for an exact
                // trimmed match, written inside that class's colour tag. A sense found in no list
                // prints nothing, and every non-empty class emits its tags even without a match.
                foreach (var M in mArray)
                {
                    var M2 = M.Trim();
                    if (!String.IsNullOrEmpty(KD.Nouns))
                    {
                        TempStr += "[ffffaa]";
                        var nArray = KD.Nouns.Split(';');
                        foreach (var N in nArray)
                        {
                            if (N.Trim() == M2)
                            {
                                if (STR_BreakList.Contains(N.Trim()))
                                {
                                    TempStr += ("[/sub][b]" + N.Trim() + "[/b][sub]; ");     
                                }
                                else
                                {
                                    TempStr += (N.Trim() + "; ");  
                                }
                            }
                        }

                        TempStr += "[-]";
                    }

                    if (!String.IsNullOrEmpty(KD.Verbs))
                    {
                        TempStr += "[ffaaaa]";
                        var vArray = KD.Verbs.Split(';');
                        foreach (var V in vArray)
                        {
                            if (V.Trim() == M2)
                            {
                                if (STR_BreakList.Contains(V.Trim()))
                                {
                                    TempStr += ("[/sub][b]" + V.Trim() + "[/b][sub]; ");     
                                }
                                else
                                {
                                    TempStr += (V.Trim() + "; ");  
                                }
                            }
                        }
                        TempStr += "[-]";
                    }

                    if (!String.IsNullOrEmpty(KD.Adjectives))
                    {
                        TempStr += "[aaffff]";
                        var aArray = KD.Adjectives.Split(';');
                        foreach (var A in aArray)
                        {
                            if (A.Trim() == M2)
                            {
                                if (STR_BreakList.Contains(A.Trim()))
                                {
                                    TempStr += ("[/sub][b]" + A.Trim() + "[/b][sub]; ");     
                                }
                                else
                                {
                                    TempStr += (A.Trim() + "; ");  
                                }
                            }
                        }
                        TempStr += "[-]";
                    }

                    if (!String.IsNullOrEmpty(KD.Extras))
                    {
                        TempStr += "[ff80ff]";
                        var eArray = KD.Extras.Split(';');
                        foreach (var E in eArray)
                        {
                            if (E.Trim() == M2)
                            {
                                if (STR_BreakList.Contains(E.Trim()))
                                {
                                    TempStr += ("[/sub][b]" + E.Trim() + "[/b][sub]; ");     
                                }
                                else
                                {
                                    TempStr += (E.Trim() + "; ");  
                                }
                            }
                        }
                        TempStr += "[-]";
                    }
                }
                // Drops the last ';' of the list. If no word-class entry matched, the list has
                // none, and nothing is dropped.
                var LastSeparator = TempStr.LastIndexOf(';');
                if (LastSeparator >= MeaningStart)
                {
                    TempStr = TempStr.Remove(LastSeparator, 1);
                }
            }
            else
            {
                TempStr += KD.Meaning;    
            }

            // A bar and a colour tag separate the senses from the readings.
            TempStr += " |[008888] ";

            foreach (var RItems in KD.Reading.Split('・'))
            {
                string ConvRomaji;
                if (BattleScreenMgt.instance.isBlind==false)
                {
                    ConvRomaji = KanjiLibrary.instance.ConvertToRomaji(RItems);
                }
                else
                {
                    ConvRomaji = RItems;
                }
                // Stops after ReadingCount readings, the last with no trailing comma. For
                // "a・b・c" it gives "a, b, c".
                if (RItemsCount == ReadingCount)
                {
                    TempStr += ConvRomaji;
                    break;
                }
                TempStr += ConvRomaji+", ";
                RItemsCount++;
            }
            TempStr+="[-][/sub]";
            // A blank line goes between kanji, with none after the last.
            if (KD != KanjiLibrary.instance.CurrentKanjiGroup.Last())
            {
                TempStr += "\r\n\r\n";
            }
        }

        // Trims outer whitespace, then turns any remaining '・' into ','.
        ReviewLabel.text = TempStr.Trim().Replace('・',',');
    }

}
