/*
 * Holds save data for level progress and costumes. FillWithStandard builds the default state:
 * costume defaults, plus three packs numbered 1 to 3. Each pack holds 15 levels numbered 1 to 15
 * that are incomplete, with zero score and zero stars. All packs start locked and unopened except
 * pack 1, which is unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelPackData
{
    public int numPacks;
    public LevelPackEntry[] packEntries;
    public CostumeData costumeData;
    private int numLevels = 15;

    public void FillWithStandard()
    {
        costumeData = new CostumeData();
        costumeData.FillWithStandard();

        numPacks = 3;
        packEntries = new LevelPackEntry[numPacks];
        for (int p = 0; p < numPacks; p++)
        {
            packEntries[p] = new LevelPackEntry();
            packEntries[p].packNumber = p + 1;
            packEntries[p].locked = true;
            packEntries[p].opened = false;
            packEntries[p].levels = new LevelCompleteEntry[numLevels];
            for (var i = 0; i < packEntries[p].levels.Length; i++)
            {
                packEntries[p].levels[i] = new LevelCompleteEntry();
                packEntries[p].levels[i].levelNum = i + 1;
                packEntries[p].levels[i].complete = false;
                packEntries[p].levels[i].highscore = 0;
                packEntries[p].levels[i].numStars = 0;
            }
        }

        packEntries[0].locked = false;
    }
}

[Serializable]
public class LevelPackEntry
{
    public int packNumber;
    public bool locked;
    public bool opened;
    public LevelCompleteEntry[] levels;
}


[Serializable]
public class LevelCompleteEntry
{
    public int levelNum;
    public bool complete;
    public int highscore;
    /// <summary>
    /// OptionalField lets serialized data that lacks this member still deserialize, leaving
    /// numStars at 0.
    /// </summary>
    [System.Runtime.Serialization.OptionalField]
    public int numStars;
}
