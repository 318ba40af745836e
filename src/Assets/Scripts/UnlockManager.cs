/*
 * Tracks the player's progression in SaveManager keys: experience and level, the unlock each level
 * grants, race unlocks earned by games or a ranked win, and a fixed line of quests advanced one at
 * a time. UnlockType, CardType and RaceType are matched to one another by member name, so a card
 * or race is gated only when an UnlockType of the same name exists. Level and race unlocks go
 * through Unlock, which also records the last unlock and, for cards, the showcase card. Init,
 * which ResetUnlocks and UnlockAll also call, rebuilds the card lists from the saved flags and
 * refreshes the daily allowance of abandoned games that give XP. Only questConditionsMet lives in
 * memory rather than in the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Experience, levels and what they unlock, race unlocks by games played, and the quest line.
// Each unlock is saved as the bool "Unlocked_<UnlockType>"; cards without an UnlockType are always unlocked.
public static class UnlockManager
{
    // The unlock gained at each level, from level 2 on.
    static readonly List<UnlockType> levelUnlocks = new List<UnlockType>
    {
        UnlockType.Sirius,
        UnlockType.StimTrialDepot,
        UnlockType.ShiftingVista,
        UnlockType.StarCantina,
        UnlockType.Carthagos,
        UnlockType.StripMine,
        UnlockType.NovaGate,
        UnlockType.HabitatFactory,
        UnlockType.HardcoreMode,
        UnlockType.Minos,
        UnlockType.OldWarOutpost,
        UnlockType.ArazoaArchives,
        UnlockType.InfestedColony
    };
    /// <summary>
    /// levelUnlocks[i] is granted at level i + 2: Sirius at level 2, InfestedColony (index 12) at
    /// level 14.
    /// </summary>
    const int FIRST_UNLOCK_LEVEL = 2;

    // The quests in the order they are given; a quest's number is its place here, from 1.
    static readonly List<QuestType> questOrder = new List<QuestType>
    {
        QuestType.WinHuman,
        QuestType.RandomRace,
        QuestType.WinFormids,
        QuestType.WinRakThun,
        QuestType.WinYon,
        QuestType.WinKuldas
    };

    /// <summary>
    /// Every UnlockType but None, in declaration order; ResetUnlocks and UnlockAll set the flag of
    /// each.
    /// </summary>
    public static List<UnlockType> allUnlockables = Enum.GetValues(typeof(UnlockType)).Cast<UnlockType>().Where(x => x != UnlockType.None).ToList();
    /// <summary>
    /// Quests whose condition was met; held in memory only, never saved, and ResetUnlocks leaves it
    /// untouched.
    /// </summary>
    public static List<QuestType> questConditionsMet = new List<QuestType>();

    // Read from the save each time, so the menu's count is right before any game.
    public static List<UnlockType> unlockedUnlockables
    {
        get { return allUnlockables.FindAll(IsUnlocked); }
    }

    // A new game deals from decks rebuilt with the saved unlocks (and the showcase card first).
    // Abandoned games give XP 3 times a day (Game.Abandon counts them down): a new day gives 3 again.
    public static void Init()
    {
        Card.ResetLists();
        // Days are compared as year-month-day text, so any change of date, even backwards,
        // restores the allowance.
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        if (SaveManager.GetString("abandonXPDay", string.Empty) != today)
        {
            SaveManager.SetString("abandonXPDay", today);
            SaveManager.SetInt("numAbandonXPGames", 3);
        }
    }

    static string Key(UnlockType unlockType)
    {
        // The key comes from the member's name, e.g. Unlocked_Sirius, so renaming a member loses
        // its saved unlock.
        return "Unlocked_" + unlockType;
    }

    public static bool IsUnlocked(UnlockType unlockType)
    {
        // None always counts as unlocked, which is what keeps Human and cards without a same-named
        // unlock playable.
        return unlockType == UnlockType.None || SaveManager.GetBool(Key(unlockType), false);
    }

    public static bool IsUnlocked(CardType cardType)
    {
        UnlockType unlockType;
        // A card is gated only if an UnlockType has exactly its name; otherwise TryParse fails and
        // the card counts as unlocked.
        return !Enum.TryParse(cardType.ToString(), out unlockType) || IsUnlocked(unlockType);
    }

    public static bool IsUnlocked(RaceType raceType)
    {
        return IsUnlocked(GetUnlockTypeForRace(raceType));
    }

    /// <summary>
    /// Sets the flag and records the unlock for GetLastUnlocked; only an unlock with a same-named
    /// CardType also becomes the showcase, the rest leave it as it was.
    /// </summary>
    static void Unlock(UnlockType unlockType)
    {
        SaveManager.SetBool(Key(unlockType), true);
        SaveManager.SetInt("LastUnlockedCard", (int)unlockType);
        if (GetCardTypeForUnlock(unlockType) != CardType.None)
        {
            SaveManager.SetInt("ShowcaseCard", (int)GetCardTypeForUnlock(unlockType));
        }
    }

    // Human needs no unlock (None).
    public static UnlockType GetUnlockTypeForRace(RaceType raceType)
    {
        UnlockType unlockType;
        // Only races after Human in RaceType order whose name is also an UnlockType member get an
        // unlock; Human, earlier values and unmatched names give None.
        return raceType > RaceType.Human && Enum.TryParse(raceType.ToString(), out unlockType) ? unlockType : UnlockType.None;
    }

    static RaceType GetRaceForUnlock(UnlockType unlockType)
    {
        RaceType raceType;
        // Reverse of GetUnlockTypeForRace by name; IsRaceUnlock relies on RaceType.None for an
        // unlock with no same-named race.
        return Enum.TryParse(unlockType.ToString(), out raceType) ? raceType : RaceType.None;
    }

    public static bool IsRaceUnlock(UnlockType unlockType)
    {
        return GetRaceForUnlock(unlockType) != RaceType.None;
    }

    public static CardType GetCardTypeForUnlock(UnlockType unlockType)
    {
        CardType cardType;
        return Enum.TryParse(unlockType.ToString(), out cardType) ? cardType : CardType.None;
    }

    // Games to play with the race before it (or at random) to unlock a race; winning once at this rank with it does too.
    public static int GetUnlockGamesRequiredForRace(RaceType raceType)
    {
        // One more than the race's RaceType value: a race with value 3 needs 4 games, or a ranked
        // win at rank 4 or higher.
        return (int)raceType + 1;
    }

    /// <summary>
    /// Checks the race RaceManager offers next. Reaching the requirement in raceUnlocksGamesTotal,
    /// or a qualifying ranked win, unlocks it and resets the counter to 0, so the following race
    /// counts from zero; otherwise nothing is saved and None is returned.
    /// </summary>
    public static UnlockType CheckForRaceUnlock(bool playedPreviousRace)
    {
        RaceType race = RaceManager.GetNextUnlockableRace();
        int required = GetUnlockGamesRequiredForRace(race);
        RankManager rankManager = Singleton<RankManager>.Instance;
        // rankedUp means this win already raised currentRank, so one is taken off: with
        // currentRank 5 after ranking up and 5 required, the game was at rank 4 and does not
        // qualify.
        bool rankWin = playedPreviousRace && Game.gameMode == GameMode.Ranked && rankManager.lastResultPlayerWon &&
            rankManager.currentRank - (rankManager.rankedUp ? 1 : 0) >= required;   //the rank the game was played at
        if (SaveManager.GetInt("raceUnlocksGamesTotal", 0) < required && !rankWin)
        {
            return UnlockType.None;
        }
        UnlockType unlockType = GetUnlockTypeForRace(race);
        Unlock(unlockType);
        SaveManager.SetInt("raceUnlocksGamesTotal", 0);
        return unlockType;
    }

    // Experience and levels
    public static int CurrentLevel()
    {
        return SaveManager.GetInt("UnlockLevel", 1);
    }

    public static int CurrentExperience()
    {
        return SaveManager.GetInt("UnlockExperience", 0);
    }

    public static int NextLevelRequirment()
    {
        // 250 XP to leave level 1, 50 more for each level after: level 4 needs 250 + 50 × 3 = 400.
        return 250 + 50 * (CurrentLevel() - 1);
    }

    public static int GetNextUnlockLevel()
    {
        // The first level above the current one whose unlock is still locked, or -1 when there is
        // none; missed unlocks at or below the current level are not counted here.
        for (int i = 0; i < levelUnlocks.Count; i++)
        {
            if (i + FIRST_UNLOCK_LEVEL > CurrentLevel() && !IsUnlocked(levelUnlocks[i]))
            {
                return i + FIRST_UNLOCK_LEVEL;
            }
        }
        return -1;
    }

    public static UnlockType GetUnlockTypeForLevelOrBelow(int level)
    {
        // Returns the lowest level from 2 up to level that is still locked: at level 5 with Sirius
        // unlocked and StimTrialDepot locked it gives StimTrialDepot. Below level 2 the loop never
        // runs and None comes back.
        for (int i = 0; i < levelUnlocks.Count && i + FIRST_UNLOCK_LEVEL <= level; i++)
        {
            if (!IsUnlocked(levelUnlocks[i]))
            {
                return levelUnlocks[i];
            }
        }
        return UnlockType.None;
    }

    // The level's unlock, or one missed at a lower level (one a game).
    public static UnlockType UnlockTriggeredByLevelUp(int level)
    {
        UnlockType unlockType = GetUnlockTypeForLevelOrBelow(level);
        if (unlockType != UnlockType.None)
        {
            Unlock(unlockType);
        }
        return unlockType;
    }

    public static UnlockType GetLastUnlocked()
    {
        // With nothing saved this reads 0, which casts to UnlockType.None.
        return (UnlockType)SaveManager.GetInt("LastUnlockedCard", 0);
    }

    public static bool ShowExperienceBar()
    {
        return Game.gameMode != GameMode.Tutorial;
    }

    // The newest unlocked card is dealt first, once.
    public static CardType GetShowcaseCard(bool consume)
    {
        // consume writes 0, so with consume true a showcase card is handed out only once.
        CardType cardType = (CardType)SaveManager.GetInt("ShowcaseCard", 0);
        if (consume)
        {
            SaveManager.SetInt("ShowcaseCard", 0);
        }
        return cardType;
    }

    public static string GetUnlockTitleText(UnlockType unlockType)
    {
        // Cards first, then races; anything else, None included, is titled Expert Mode.
        if (GetCardTypeForUnlock(unlockType) != CardType.None)
        {
            return Card.GetTitleText(GetCardTypeForUnlock(unlockType));
        }
        if (IsRaceUnlock(unlockType))
        {
            return string.Format("The {0} race", RaceManager.GetRaceName(GetRaceForUnlock(unlockType)));
        }
        return "Expert Mode";
    }

    public static string GetUnlockDescText(UnlockType unlockType)
    {
        CardType cardType = GetCardTypeForUnlock(unlockType);
        if (cardType != CardType.None)
        {
            return string.Format("{0} can now be found in your games.", Card.GetTitleText(cardType));
        }
        // Only race unlocks and HardcoreMode have their own text; any other non-card unlock, None
        // included, falls through to the Humans text.
        switch (unlockType)
        {
            case UnlockType.HardcoreMode:
                return Card.AddIcons("Expert Mode: exposed colonists need 2{O} each at the end of the turn, settled colonists produce {O}, and a goal is always on offer.");
            case UnlockType.Formids:
                return Card.AddIcons("Formids: their homeworld Formicary gains {P} when you upgrade a world.");
            case UnlockType.RakThun:
                return Card.AddIcons("Rak'Thun: their homeworld Reptilius gains {O} when you explore, but loses all {O} at the end of the turn.");
            case UnlockType.Yon:
                return "Yon: a colonist on their homeworld Yang'ti can change a world into the next kind.";
            case UnlockType.Kuldas:
                return Card.AddIcons("Kuldas: their homeworld Kuldar gains 2{H} every time you settle.");
            case UnlockType.Therlunai:
                return "Therlunai: scavengers; exploring from their homeworld Tarova rerolls the Scavenge.";
            case UnlockType.Void:
                return "Void: when you settle their homeworld Origin, destroy a planet for its resources.";
        }
        return "Humans: the first race, with four homeworlds to start from.";
    }

    public static Sprite GetUnlockSprite(UnlockType unlockType)
    {
        if (unlockType == UnlockType.None)
        {
            return null;
        }
        // The sprite shares the unlock's name in a Resources folder; Resources.Load gives null
        // when no such sprite exists.
        return Resources.Load<Sprite>(unlockType.ToString());
    }

    // Quests: one at a time, by its number saved as "currentQuest"
    public static int CurrentQuestNumber()
    {
        // Starts at 1; once the last quest is awarded it sits at NumQuests() + 1.
        return SaveManager.GetInt("currentQuest", 1);
    }

    public static int NumQuests()
    {
        return questOrder.Count;
    }

    // The quest with this number (1 to NumQuests()).
    public static QuestType GetQuest(int questNumber)
    {
        // Numbers are 1-based; 0 or anything above NumQuests() throws from the list indexer.
        return questOrder[questNumber - 1];
    }

    public static bool QuestActive(QuestType quest)
    {
        // The bound check comes first, so after the last quest nothing is active and GetQuest is
        // never called out of range.
        return CurrentQuestNumber() <= questOrder.Count && GetQuest(CurrentQuestNumber()) == quest;
    }

    public static void ConditionMet(QuestType quest)
    {
        if (!questConditionsMet.Contains(quest))
        {
            questConditionsMet.Add(quest);
        }
    }

    public static void QuestBonusAwarded(QuestType quest)
    {
        // Advances only when this quest is the current one, so a repeated award or an award for
        // another quest changes nothing.
        if (QuestActive(quest))
        {
            SaveManager.SetInt("currentQuest", CurrentQuestNumber() + 1);
        }
    }

    public static int GetQuestScore(QuestType quest)
    {
        // 100 for the first quest, 25 more per place: WinHuman 100, WinKuldas 225; a quest missing
        // from questOrder has index -1 and gives 75.
        return 100 + 25 * questOrder.IndexOf(quest);
    }

    public static string GetQuestDesc(QuestType quest)
    {
        if (quest == QuestType.RandomRace)
        {
            return "Quest: Finish a game with a random race";
        }
        // Every quest but RandomRace must be named Win plus a RaceType name: WinRakThun drops its
        // first three letters to RakThun; a name that does not match makes Enum.Parse throw.
        RaceType race = (RaceType)Enum.Parse(typeof(RaceType), quest.ToString().Substring(3));
        return string.Format("Quest: Win a ranked game as {0}", RaceManager.GetRaceName(race));
    }

    public static void ProcessGameFinished()
    {
        // Tutorial games award nothing and open no unlock screen.
        if (!ShowExperienceBar())
        {
            return;
        }
        UnlockScreen unlockScreen = Singleton<Game>.Instance.unlockScreen;
        unlockScreen.gameObject.SetActive(true);
        unlockScreen.ProcessGameFinished();
    }

    public static void PrintStatus()
    {
        Debug.Log(string.Format("Level {0}, XP {1}/{2}, unlocked: {3}", CurrentLevel(), CurrentExperience(), NextLevelRequirment(), string.Join(", ", unlockedUnlockables)));
    }

    // full: also the level, experience, race unlock games and quests.
    public static void ResetUnlocks(bool full)
    {
        // Without full only the unlock flags, last unlock and showcase are cleared; Init then
        // rebuilds the card lists from the cleared flags.
        foreach (UnlockType unlockType in allUnlockables)
        {
            SaveManager.SetBool(Key(unlockType), false);
        }
        SaveManager.SetInt("LastUnlockedCard", 0);
        SaveManager.SetInt("ShowcaseCard", 0);
        if (full)
        {
            SaveManager.SetInt("UnlockLevel", 1);
            SaveManager.SetInt("UnlockExperience", 0);
            SaveManager.SetInt("raceUnlocksGamesTotal", 0);
            SaveManager.SetInt("currentQuest", 1);
        }
        Init();
    }

    public static void UnlockAll()
    {
        // Flags only: the last unlock and showcase stay as they were, and Init rebuilds the decks
        // with everything in.
        foreach (UnlockType unlockType in allUnlockables)
        {
            SaveManager.SetBool(Key(unlockType), true);
        }
        Init();
    }
}
