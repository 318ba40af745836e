/*
 * Holds static race data and the weekly challenge state. Per-race goal pools and homeworld lists
 * come from fixed switch tables filtered by unlock state, except in IzuMode, where the weekly
 * cards replace them. GenerateWeeklyCards seeds a shared Mersenne Twister from the week number and
 * year. It then draws ten player cards, five goal cards and a homeworld in that order, so the same
 * week, year and card pools give the same draw. The weekly lists stay empty until
 * GenerateWeeklyCards runs, and the week strings, date range and card screen all read the
 * dateToUse it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RaceManager
{
    /// <summary>
    /// Days added to the current date when the weekly cards are generated; GenerateWeeklyCards
    /// increments it after each run, so each forced regeneration moves one day further ahead.
    /// </summary>
    public static int dayOffset = 0;
    /// <summary>
    /// Date the weekly challenge is based on; starts as the load-time current date and is reset to
    /// now plus dayOffset by GenerateWeeklyCards.
    /// </summary>
    public static DateTime dateToUse = DateTime.Now;

    /// <summary>
    /// Current weekly draw, empty until GenerateWeeklyCards runs and replaced with new lists on
    /// each regeneration.
    /// </summary>
    static List<CardType> weeklyPlayerCards = new List<CardType>();
    static List<CardType> weeklyGoalCards = new List<CardType>();
    static CardType weeklyHomeworld = CardType.None;

    /// <summary>
    /// Shared generator reseeded per week; every draw advances it, so the order of draws decides
    /// which cards each step gets.
    /// </summary>
    static MersenneTwister mersenneTwister = new MersenneTwister();

    /// <summary>
    /// Every RaceType value in declaration order except None; GetNextUnlockableRace and the weekly
    /// goal pool follow that order.
    /// </summary>
    public static List<RaceType> GetAllRaceTypes()
    {
        List<RaceType> raceTypes = new List<RaceType>();
        foreach (RaceType race in Enum.GetValues(typeof(RaceType))) {
            raceTypes.Add(race);
        }

        raceTypes.Remove(RaceType.None);
        return raceTypes;
    }

    /// <summary>
    /// Returns a race's four goal cards, minus locked ones when removedLocked is set. In IzuMode
    /// the race is ignored and the weekly goals come back shuffled, unless generating is true,
    /// which the weekly generator passes so it reads the real race pools instead of its own
    /// unfinished list.
    /// </summary>
    public static List<CardType> GetGoalPoolForRace(RaceType type, bool generating = false, bool removedLocked = true)
    {
        List<CardType> goalPool = new List<CardType>();

        if (Game.gameMode == GameMode.IzuMode && !generating) {
            List<CardType> weeklyChallengePool = new List<CardType>();
            weeklyChallengePool.AddRange(GetWeeklyGoalCards());
            // Shuffles a copy, so the stored weekly list keeps its order.
            weeklyChallengePool.Shuffle();
            return weeklyChallengePool;
        }

        switch (type)
        {
            case RaceType.Human:
                goalPool = new List<CardType>{ CardType.ArtificialWorld, CardType.StarBase, CardType.OrbitalLab, CardType.TerraformWorld};
                break;
            case RaceType.Formids:
                goalPool = new List<CardType>{ CardType.HiveTower, CardType.BioPlatform, CardType.CloudCity, CardType.MirrorAnomaly};
                break;
            case RaceType.RakThun:
                goalPool = new List<CardType>{ CardType.TempleOfDiscovery, CardType.TempleOfKnowledge, CardType.TempleOfLife, CardType.TempleOfMight};
                break;
            case RaceType.Yon:
                goalPool = new List<CardType>{ CardType.HuShrine, CardType.JiShrine, CardType.TaoShrine, CardType.YinShrine};
                break;
            case RaceType.Kuldas:
                goalPool = new List<CardType>{ CardType.IonCannon, CardType.GalacticLibrary, CardType.UtopiaColony, CardType.HydrogenNusery};
                break;
            case RaceType.Therlunai:
                    goalPool = new List<CardType>{ CardType.NomadicTribe, CardType.DecrepitBoostDepot, CardType.CarefulScrapbots, CardType.DiligenceTribunal};
                break;
            case RaceType.Void:
                goalPool = new List<CardType>{ CardType.SchematicDatabase, CardType.MatterCollector, CardType.SensitiveServerFarm, CardType.FusionDriveCenter};
                break;
            // Any race without its own case, including None, gets the four planet worlds.
            default:
                goalPool = new List<CardType>{ CardType.JungleWorld, CardType.GasWorld, CardType.RockWorld, CardType.WaterWorld};
                break;
        }
        if (removedLocked) {
            goalPool.RemoveAll(x => !UnlockManager.IsUnlocked(x));
        }
        return goalPool;
    }

    /// <summary>
    /// Only RakThun has a display name that differs from its enum name.
    /// </summary>
    internal static string GetRaceName(RaceType type)
    {
        switch (type) {
            case RaceType.RakThun:
                return "Rak'Thun";
        }
        return type.ToString();
    }

    internal static List<CardType> GetAllHomeworldsForRace(RaceType type)
    {
        List<CardType> homeworlds = new List<CardType>();

        // In IzuMode the single weekly homeworld is returned for every race, with no unlock
        // filter.
        if (Game.gameMode == GameMode.IzuMode) {
            return new List<CardType> { GetWeeklyHomeworld() };
        }

        switch (type)
        {
            case RaceType.Human:
                homeworlds = new List<CardType>{ CardType.Novalis, CardType.Sirius, CardType.Carthagos, CardType.Minos};
                break;
            case RaceType.Formids:
                homeworlds = new List<CardType>{ CardType.Formicary};
                break;
            case RaceType.RakThun:
                homeworlds = new List<CardType>{ CardType.Reptilius};
                break;
            case RaceType.Yon:
                homeworlds = new List<CardType>{ CardType.YangTi};
                break;
            case RaceType.Kuldas:
                homeworlds = new List<CardType>{ CardType.Kuldar};
                break;
            case RaceType.Therlunai:
                homeworlds = new List<CardType>{ CardType.Tarova};
                break;
            case RaceType.Void:
                homeworlds = new List<CardType>{ CardType.Origin};
                break;
        }
        // Races with no case keep the empty list, so a caller can get zero homeworlds; locked
        // homeworlds are dropped here too.
        homeworlds.RemoveAll(x => !UnlockManager.IsUnlocked(x));
        return homeworlds;
    }

    public static string GetLastWeekString()
    {
        // Local copy shadows the static field, so subtracting a week leaves the shared date
        // untouched.
        DateTime dateToUse = RaceManager.dateToUse;
        dateToUse = dateToUse.AddDays(-7);
        var week = RaceManager.GetWeekNum(dateToUse);
        // Only the week modulo 4 is returned, e.g. week 9 gives "1", so the string cycles through
        // four values.
        return (week % 4).ToString();
    }
    internal static string GetWeekString()
    {
        var week = RaceManager.GetWeekNum(dateToUse);
        return (week % 4).ToString();
    }

    public static List<CardType> GetWeeklyPlayerCards()
    {
        return weeklyPlayerCards;
    }

    public static List<CardType> GetWeeklyGoalCards()
    {
        return weeklyGoalCards;
    }

    public static CardType GetWeeklyHomeworld()
    {
        return weeklyHomeworld;
    }

    /// <summary>
    /// Integer division buckets days into weeks: days 1 to 5 give 0, day 6 gives 1 and day 13 gives
    /// 2, so the first bucket is only five days long.
    /// </summary>
    public static int GetWeekNum(DateTime date)
    {
        return (date.DayOfYear + 1) / 7;
    }

    public static void GenerateWeeklyCards(bool forceGenerate = false)
    {
        // A count above one means a draw already exists; without forceGenerate it is kept.
        if (weeklyPlayerCards.Count > 1 && !forceGenerate) {
            return;
        }
        DateTime now = DateTime.Now;
        dateToUse = now.AddDays(dayOffset);

        var week = GetWeekNum(dateToUse);
        var year = dateToUse.Year;
        // Seed is week plus year, so consecutive weeks of one year give seeds one apart, and the
        // whole draw below is fixed by that pair.
        mersenneTwister.Seed = (uint)(week + year);

        // Player cards are drawn before goal cards and the homeworld; reordering these calls
        // changes every later result for the same seed.
        weeklyPlayerCards = GenerateWeeklyPlayerCards();

        // Runs once the new week is known, so a quick save from an earlier week's challenge is
        // abandoned before the new cards are used.
        CheckWeeklySaveDeletion(week);

        weeklyGoalCards = GenerateWeeklyGoalCards();
        weeklyHomeworld = Card.GetAllHomeworlds(false, false)[mersenneTwister.Next(0, Card.GetAllHomeworlds(false, true).Count - 1)];

        // A DecrepitBoostDepot weekly goal forces the Tarova homeworld whatever was drawn.
        if (weeklyGoalCards.Contains(CardType.DecrepitBoostDepot)) {
            weeklyHomeworld = CardType.Tarova;
        }
        if (week == 38 && year == 2017) {
            weeklyHomeworld = CardType.Tarova;
        }

        // Builds a log line of the draw for the debug console; nothing else reads this string.
        string output = string.Format("{0} Player Cards: ", dateToUse.ToLongDateString());

        foreach (CardType card in weeklyPlayerCards) {
            output += card.ToString() + ",";
        }

        output += "****Homeworld: " + weeklyHomeworld.ToString();
        output += "\nGoal Cards: ";

        foreach (CardType card in weeklyGoalCards) {
            output += card.ToString() + ",";
        }

        Debug.Log(output);

        Debug.Log(GetWeekString());
        dayOffset++;
    }

    static void CheckWeeklySaveDeletion(int weekNum) {
        var lastWeekNum = SaveManager.GetInt("weeklyChallengeLastWeekNum", 30); //30 is the default save before there is a save
        //Quit game if save exists and weeklychallenge is being played
        if (lastWeekNum != weekNum && QuickSaveManager.SaveExists() && SaveManager.GetInt("gameMode", -1) == (int)GameMode.IzuMode) {
            // Reached only when the stored week differs from the current one, so a weekly save
            // from the same week survives reloads.
            Singleton<MainMenu>.Instance.Abandon();
            Singleton<PopupManager>.Instance.ShowPopupOneButton("Saved game from previous Weekly Challenge reset.");
        }

        // Week recorded on every run, so a later generation in the same week never abandons the
        // save.
        SaveManager.SetInt("weeklyChallengeLastWeekNum", weekNum);
    }

    /// <summary>
    /// Draws ten player cards, removing each pick from the pool so no card repeats.
    /// </summary>
    static List<CardType> GenerateWeeklyPlayerCards()
    {
        List <CardType> cardPool = Card.GetAllPlayerCards(false, false, false);

        List<CardType> weeklyPlayerCards = new List<CardType>();
        for (int i = 0; i < 10; i++) {
            int index = mersenneTwister.Next(0, cardPool.Count - 1);
            weeklyPlayerCards.Add(cardPool[index]);
            cardPool.RemoveAt(index);
        }

        return weeklyPlayerCards;
    }

    /// <summary>
    /// Pools the unlocked goals of every race, with generating set so IzuMode does not return the
    /// weekly list, then takes five distinct cards the same way as the player cards.
    /// </summary>
    static List<CardType> GenerateWeeklyGoalCards()
    {
        List<CardType> cardPool = new List<CardType>();
        List<CardType> weeklyGoalCards = new List<CardType>();

        foreach (RaceType race in GetAllRaceTypes()) {
            cardPool.AddRange(GetGoalPoolForRace(race, true));
        }

        for (int i = 0; i < 5; i++) {
            int index = mersenneTwister.Next(0, cardPool.Count - 1);
            weeklyGoalCards.Add(cardPool[index]);
            cardPool.RemoveAt(index);
        }
        return weeklyGoalCards;
    }

    /// <summary>
    /// Builds the weekly challenge text from the stored draw and dateToUse without generating
    /// anything, so before GenerateWeeklyCards the card sections are empty.
    /// </summary>
    public static string GetWeeklyCardScreen()
    {
        int week = RaceManager.GetWeekNum(RaceManager.dateToUse);

        int year = RaceManager.dateToUse.Year;

        string weeklyChallengeText = string.Format("Week {0}, {1} Player Cards: \n", week, year);

        foreach (CardType card in RaceManager.GetWeeklyPlayerCards()) {
            weeklyChallengeText += Card.GetTitleText(card) + "\n";
        }
        weeklyChallengeText += "\nHomeworld: " + Card.GetTitleText(RaceManager.GetWeeklyHomeworld());

        weeklyChallengeText += "\n\nGoal Cards:\n";
        foreach (CardType card in RaceManager.GetWeeklyGoalCards()) {
            weeklyChallengeText += Card.GetTitleText(card) + "\n";
        }

        return weeklyChallengeText;
    }

    /// <summary>
    /// Returns the range from the Saturday on or before dateToUse to the next Saturday after it; a
    /// Wednesday walks four days back and three forward, and the count cap of 20 bounds each walk.
    /// </summary>
    public static string GetWeeklyDescText()
    {
        string dateString = string.Empty;

        //Go back to last Saturday.
        DateTime currentDate = dateToUse;
        int count = 0;
        while (currentDate.DayOfWeek != DayOfWeek.Saturday && count < 20) {
            currentDate = currentDate.AddDays(-1);
            count++;
        }
        dateString += currentDate.ToLongDateString() + " to ";
        count = 0;
        currentDate = dateToUse;
        // Starting one day ahead makes a Saturday dateToUse end on the following Saturday, seven
        // days later, instead of on itself.
        currentDate = currentDate.AddDays(1);
        while (currentDate.DayOfWeek != DayOfWeek.Saturday && count < 20) {
            currentDate = currentDate.AddDays(1);
            count++;
        }

        dateString += currentDate.ToLongDateString();
        return dateString;
    }

    /// <summary>
    /// Picks one random card from all player cards plus goal cards, optionally limited to one
    /// foundation category.
    /// </summary>
    public static CardType GetRandomCard(CardType cardCategory = CardType.None, bool overrideIzu = true)
    {
        List <CardType> cards = new List<CardType>();

        cards.AddRange(Card.GetAllPlayerCards(false, true, overrideIzu));

        // Outside IzuMode the goal part is every race's unlocked goals; in IzuMode the None race
        // call returns the weekly goal cards instead.
        if (Game.gameMode != GameMode.IzuMode) {
            foreach (RaceType race in GetAllRaceTypes()) {
                cards.AddRange(GetGoalPoolForRace(race, false));
            }
        } else {
            cards.AddRange(GetGoalPoolForRace(RaceType.None, false));
        }

        // CardType.None means no category filter.
        if (cardCategory != CardType.None) {
            cards.RemoveAll(x => Card.GetFoundationCategory(x) != cardCategory);
        }

        return cards.RandomElement();
    }

    /// <summary>
    /// First race in enum order that is still locked, or None once all are unlocked.
    /// </summary>
    public static RaceType GetNextUnlockableRace()
    {
        foreach (RaceType race in RaceManager.GetAllRaceTypes()) {
            if (!UnlockManager.IsUnlocked(race)) {
                return race;
            }
        }
        return RaceType.None;
    }

    public static string GetLeaderboardName(RaceType type)
    {
        // Hardcore flag comes from the saved setting, which defaults to off.
        return GetLeaderboardNameSpecifyHardcore(type, SaveManager.GetBool("hardcoreModeEnabled", false));
    }

    /// <summary>
    /// Key is the race name plus a suffix, e.g. Human with hardcore gives
    /// "Human_Rank_Leaderboard_hardcore".
    /// </summary>
    public static string GetLeaderboardNameSpecifyHardcore(RaceType type, bool hardcore)
    {
        string key = type.ToString() + "_Rank_Leaderboard";
        if (hardcore) {
            key += "_hardcore";
        }
        return key;
    }
}
