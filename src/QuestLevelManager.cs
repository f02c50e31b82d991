/*
 * Tracks quest-mode progress as a lazily created singleton, keeping beaten levels, stars,
 * difficulty and a pending level-select scroll target in PlayerPrefs. Levels are zero-based
 * indexes grouped into packs of LevelsPerPack, and progress is stored per pack as the highest
 * beaten position within that pack. Beaten state, star state and the previous level's beaten state
 * together give each level one of the QuestLevelState values. Star totals gate packs through a
 * fixed table, purchases are checked through IAPHelpers, and level counts come from
 * QuestLevelLayout.LEVEL_DATA.
 */
using System;
using UnityEngine;
using System.Collections;
using Soomla.Store;
using UnityEngine.SocialPlatforms;

public class QuestLevelManager
{
    public const int LevelsPerPack = 20;

    private static QuestLevelManager _instance;

    private int highestBeatenLevelIndex;
    private int currentLevelIndex;
    private int starsEarned;
    private int scrollToPackOnLevelSelectGridLoad;

    private float _levelDifficulty;

    // The amount by which we rotate the arrows and such.
    private float startMinRotateSpeed = 240f;
    private float startMaxRotateSpeed = 360f;
    private float endMaxRotateSpeed = 540f;

    // Level 1 = Index 0.
    protected QuestLevelManager()
    {
        // Initially 0.9
        _levelDifficulty = PlayerPrefs.GetFloat("LevelDifficulty", 0.9f);
        starsEarned = PlayerPrefs.GetInt("StarsEarned", 0);

        ClearScrollToLevelOnLevelSelectLoad();
        // With nothing saved this is -1, so a new player's current level is index 0.
        highestBeatenLevelIndex = PlayerPrefs.GetInt("QuestLevelIndexReached", -1);
        CurrentLevelIndex = highestBeatenLevelIndex + 1;
    }

    public float LevelDifficulty
    {
        get { return _levelDifficulty; }
        set
        {
            _levelDifficulty = value; 
            PlayerPrefs.SetFloat("LevelDifficulty", _levelDifficulty);
        }
    }

    /// <summary>
    /// Chooses a multiplier from fixed index bands checked in order, so the first band the index
    /// falls below wins. For example, index 45 is not below 20 or 40 but is below 60, giving 1.0,
    /// and index 88 falls in the 87 to 89 band, giving 1.15.
    /// </summary>
    public float GetCurrentLevelDifficulty()
    {
        // pack 1 -- very hard
        if (currentLevelIndex < LevelsPerPack)
        {
            return 1.2f;
        }
        // pack 2 -- harder
        if (currentLevelIndex < LevelsPerPack*2)
            {
                return 1.1f;
            }
        // pack 3 -- hard
        if (currentLevelIndex < LevelsPerPack*3)
            {
                return 1.0f;
            }
        // pack 4 -- getting easier again
        if (currentLevelIndex < 73)
        {
            return 0.9f;
        }
        // pack 5 -- holding normal
        if (currentLevelIndex < 87)
        {
            return 1f;
        }
        if (currentLevelIndex < 90)
        {
            return 1.15f;
        }
        if (currentLevelIndex < 96)
        {
            return 1.3f;
        }
        if (currentLevelIndex < 99)
        {
            return 1.5f;
        }

        // Any index of 99 or more gets the highest multiplier.
        return 1.7f;
    }

    /// <summary>
    /// Created on first access and kept for the rest of the run; the constructor is protected, so
    /// this property is the way callers get an instance.
    /// </summary>
    public static QuestLevelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QuestLevelManager();
            }
            return _instance;
        }
    }

    public int StarsEarned
    {
        get { return starsEarned; }
        // Writes to PlayerPrefs only when the value actually changes.
        set
        {
            if (starsEarned != value)
            {
                starsEarned = value;
                PlayerPrefs.SetInt("StarsEarned", value);
            }
        }
    }

    public int CurrentLevelIndex
    {
        get { return currentLevelIndex; }
        set
        {
            currentLevelIndex = value;
        }
    }

    public int CurrentLevelNum
    {
        get { return currentLevelIndex + 1; }
    }

    public int HighestBeatenLevelIndex
    {
        get
        {
            return highestBeatenLevelIndex;
        }
        set
        {
            // The field keeps the larger of the old and new values, while the saved key gets the
            // value as passed.
            highestBeatenLevelIndex = Mathf.Max(highestBeatenLevelIndex, value);
            PlayerPrefs.SetInt("QuestLevelIndexReached", value);
        }
    }

    public void MarkLevelBeaten()
    {
        MarkLevelBeaten(CurrentLevelIndex);
    }

    public void AdvanceLevel()
    {
        MarkLevelBeaten(CurrentLevelIndex);
        CurrentLevelIndex = currentLevelIndex + 1;
    }

    /// <summary>
    /// Records the level after the current one as reached, but only when that raises the stored
    /// highest index.
    /// </summary>
    public void MarkLevelIndexReached()
    {
        int nextLevelIndex = currentLevelIndex + 1;
        if (nextLevelIndex > this.HighestBeatenLevelIndex)
        {
            HighestBeatenLevelIndex = nextLevelIndex;
        }
    }

    public bool IsLastLevel()
    {
        // CurrentLevelNum is one-based, so this is true when the current index is the final entry
        // in LEVEL_DATA.
        return CurrentLevelNum == QuestLevelLayout.LEVEL_DATA.Count;
    }

    public bool LevelExists(int levelIndex)
    {
        // Only the upper bound is checked; a negative index is not rejected here.
        return levelIndex < QuestLevelLayout.LEVEL_DATA.Count;
    }

    public ArrayList GetLevelData(int levelIndex)
    {
        return QuestLevelLayout.LEVEL_DATA[levelIndex] as ArrayList;
    }

    public ArrayList GetCurrentLevelData()
    {
        return GetLevelData(currentLevelIndex);
    }

    public float GetLevelMinRotateSpeed()
    {
        return startMinRotateSpeed + CalculateRotateSpeedIncrement();
    }

    public float GetLevelMaxRotateSpeed()
    {
        return startMaxRotateSpeed + CalculateRotateSpeedIncrement();
    }

    /// <summary>
    /// Spreads the gap between the starting and final maximum speed evenly across all levels and
    /// applies it to both min and max speed. If LEVEL_DATA held 100 levels, index 50 would add 180
    /// / 100 * 50 = 90, giving 330 to 450.
    /// </summary>
    private float CalculateRotateSpeedIncrement()
    {
        float difference = endMaxRotateSpeed - startMaxRotateSpeed;
        return (difference / QuestLevelLayout.LEVEL_DATA.Count) * currentLevelIndex;
    }

    /// star stuff 

    public bool HasStarForLevel()
    {
        return HasStarForLevel(currentLevelIndex);
    }


    /// <summary>
    /// The key is built from the number passed in, and the callers here pass a zero-based level
    /// index.
    /// </summary>
    public bool HasStarForLevel(int levelNum)
    {
        return PlayerPrefs.GetInt(PlayerPrefsKeyForLevel(levelNum), 0) == 1;
    }

    public int GetNumberOfPacks()
    {
        // Integer division, so a trailing partial pack is not counted; 110 levels would give 5
        // packs.
        return QuestLevelLayout.LEVEL_DATA.Count / LevelsPerPack;
    }

    public void MarkStarGottenForLevel()
    {
        MarkStarGottenForLevel(currentLevelIndex);
    }

    /// <summary>
    /// Counts a star at most once per level. It raises the total, saves the per-level flag, and
    /// then passes the new total to GameCenterManger.
    /// </summary>
    public void MarkStarGottenForLevel(int levelIndex)
    {
        if (!HasStarForLevel(levelIndex))
        {
            StarsEarned++;
            PlayerPrefs.SetInt(PlayerPrefsKeyForLevel(levelIndex), 1);
            GameCenterManger.Instance.StarUnlocked(StarsEarned);
        }
    }

    private string PlayerPrefsKeyForLevel(int levelNum)
    {
        return "QuestLevelHasStarForLevel" + levelNum;
    }

    /// <summary>
    /// Packs 0 to 4 use a fixed table. Later packs need (packNum - 1) * 20 stars, so pack 5 needs
    /// 80 and pack 6 needs 100.
    /// </summary>
    public int GetStarsRequiredForPack(int packNum)
    {
        if (packNum == 0)
        {
            return 0;
        }
        if (packNum == 1)
        {
            return 10;
        }
        if (packNum == 2)
        {
            return 30;
        }
        if (packNum == 3)
        {
            return 50;
        }
        if (packNum == 4)
        {
            return 70;
        }
        return (packNum * LevelsPerPack) - LevelsPerPack;
    }

    public int GetPackForLevel(int levelNum)
    {
        return levelNum / LevelsPerPack;
    }

    public bool HasEarnedPack(int packNum)
    {
        return StarsEarned >= GetStarsRequiredForPack(packNum);
    }

    public bool HasPurchasedPack(int packNum)
    {
        // Pack numbers here are zero-based, while IAPHelpers takes a one-based pack number, hence
        // the + 1.
        return IAPHelpers.HasPurchasedLevelPack(packNum + 1);
    }

    public bool PackIsAvailable(int packNum)
    {
        // Returns true for every pack, so level availability depends only on the level existing
        // and its predecessor being beaten.
        return true;
    }

    public int GetStarsRequiredForLevel(int levelNum)
    {
        return GetStarsRequiredForPack(GetPackForLevel(levelNum));
    }

    public bool HasEarnedLevel(int levelNum)
    {
        return StarsEarned >= GetStarsRequiredForLevel(levelNum);
    }

    public bool HasPurchasedLevel(int levelNum)
    {
        return IAPHelpers.HasPurchasedLevelPack(GetPackForLevel(levelNum) + 1);
    }

    /// <summary>
    /// For index 0 the predecessor is -1. Pack -1 / 20 is 0 in C#, and its position is -1, which is
    /// not above the default stored -1, so the first level always counts as available.
    /// </summary>
    public bool LevelIsAvailable(int levelNum)
    {
        return LevelExists(levelNum) && PackIsAvailable(GetPackForLevel(levelNum)) &&
               LevelIsBeaten(levelNum - 1);
    }

    public bool LevelIsAvailable()
    {
        return LevelIsAvailable(CurrentLevelIndex);
    }

    /// <summary>
    /// For an index past the last level this stores the pack of LEVEL_DATA.Count, which can equal
    /// the number of pages. The grid treats that value, like 0, as having no specific request.
    /// </summary>
    public void SetScrollToLevelOnLevelSelectLoad(int levelNum)
    {
        if (LevelExists(levelNum))
        {
            this.scrollToPackOnLevelSelectGridLoad = GetPackForLevel(levelNum);
        }
        else
        {
            this.scrollToPackOnLevelSelectGridLoad = GetPackForLevel(QuestLevelLayout.LEVEL_DATA.Count);
        }
    }

    public void ClearScrollToLevelOnLevelSelectLoad()
    {
        scrollToPackOnLevelSelectGridLoad = 0;
    }

    public int ScrollToThisLevelPackOnLevelSelectLoad()
    {
        return scrollToPackOnLevelSelectGridLoad;
    }

    public int NextLevelIndex()
    {
        return currentLevelIndex + 1;
    }

    public bool NextLevelIsAvailable()
    {
        return LevelIsAvailable(NextLevelIndex());
    }

    public bool NextLevelExists()
    {
        return LevelExists(NextLevelIndex());
    }

    public bool IsFirstLevelInUnlockedLevelPack(int levelIndex)
    {
        return PackIsAvailable(GetPackForLevel(levelIndex)) && GetPositionInLevelPack(levelIndex) == 0;
    }

    public int GetPositionInLevelPack(int levelIndex)
    {
        int packNum = GetPackForLevel(levelIndex);
        // For index 45 the pack is 2, and the position is 45 - 40 = 5.
        return levelIndex - (packNum*LevelsPerPack);
    }

    public QuestLevelState GetStateOfLevel(int levelIndex)
    {
        // A beaten level is reported as Stared or Beaten even when its predecessor is not beaten.
        if (LevelIsBeaten(levelIndex))
        {
            if (HasStarForLevel(levelIndex))
            {
                return QuestLevelState.Stared;
            }
            else
            {
                return QuestLevelState.Beaten;
            }
        }
        else if (LevelIsAvailable(levelIndex))
        {
            return QuestLevelState.Available;
        }
        else
        {
            return QuestLevelState.Unavailable;
        }
    }

    public void MarkLevelBeaten(int levelIndex)
    {
        // Beating index 9, the tenth level, also sets the survival unlock flag.
        if (levelIndex == 9)
        {
            UnityEngine.PlayerPrefs.SetInt("HasUnlockedSurvival", 1);
        }

        // This uses the current level index, not the levelIndex argument.
        if (CurrentLevelIndex > this.HighestBeatenLevelIndex)
        {
            this.HighestBeatenLevelIndex = this.CurrentLevelIndex;
        }

        // only do anything if this is a level we haven't beaten.
        if (!this.LevelIsBeaten(levelIndex))
        {
            // Only the position within the pack is stored. Beating index 25 stores 5 under pack
            // 1's key, so LevelIsBeaten then reports indexes 20 to 25 as beaten.
            PlayerPrefs.SetInt(GetKeyForHighestInLevelPack(GetPackForLevel(levelIndex)), GetPositionInLevelPack(levelIndex) );
        }
    }

    public bool LevelIsBeaten(int levelIndex)
    {
        return GetPositionInLevelPack(levelIndex) <=
            HighestBeatenLevelInPack( GetPackForLevel(levelIndex) );
    }

    public int HighestBeatenLevelInPack(int levelPack)
    {
        // -1 means no level in that pack has been beaten.
        return PlayerPrefs.GetInt(GetKeyForHighestInLevelPack(levelPack), -1);
    }

    public string GetKeyForHighestInLevelPack(int levelPack)
    {
        return "QuestHighestLevelInPack" + levelPack;
    }



    /// <summary>
    /// Returns the first pack whose stored position is below the last slot, 19. If every pack is
    /// complete, it returns the last pack.
    /// </summary>
    public int GetFirstUnbeatenPack()
    {
        for ( int i = 0 ; i < GetNumberOfPacks() ; i++ )
        {
            if ( HighestBeatenLevelInPack(i) < (QuestLevelManager.LevelsPerPack - 1) )
            {
                return i;
            }
        }
        return GetNumberOfPacks() - 1;
    }

    public enum QuestLevelState
    {
        Beaten,
        Stared,
        Available,
        Unavailable
    }
}
