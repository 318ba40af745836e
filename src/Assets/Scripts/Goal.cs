/*
 * A goal picks a random condition (never `None` or the one it is told to avoid) and a reward:
 * resources, or a card not already given. `IsComplete` is polled. It compares the watched count
 * with the last one seen and adds only the rises to `goalProgress` until the threshold is met.
 * `ProcessReward` then pays out and records reward cards so later goals skip them. The static
 * fields are shared by every `Goal`, while `watching` and `lastValue` belong to one goal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A goal: a condition on the game state and a reward (resources or a card from the race's goal pool).
// goalProgress (saved with the game) is what the watched count has risen by since the goal was taken.
public class Goal
{
    public static int goalProgress = 0;
    public static int goalThreshhold = 0;
    /// <summary>
    /// True only while `CompleteGoal` runs `CheckGoalCompletion`.
    /// </summary>
    public static bool goalCompleteOverride = false;
    public static List<CardType> rewardCardTypes = new List<CardType>();

    static readonly List<Cost> resourceRewards = new List<Cost>
    {
        new Cost(4, 0, 0),
        new Cost(0, 3, 0),
        new Cost(0, 0, 3),
        new Cost(2, 2, 0),
        new Cost(2, 0, 2),
        new Cost(0, 2, 2),
        new Cost(1, 1, 1)
    };

    public RewardType rewardType;
    public ConditionType conditionType;
    public Cost rewardResources;
    public CardType rewardCardType;

    bool watching;
    int lastValue;

    public Goal(RewardType rewardType, CardType notThisCard, ConditionType notThisCondition)
    {
        if (rewardType == RewardType.None)
        {
            // An even draw between the two: `Range(0, 2)` on ints returns 0 or 1.
            rewardType = UnityEngine.Random.Range(0, 2) == 0 ? RewardType.Resources : RewardType.Card;
        }
        this.rewardType = rewardType;

        conditionType = Enum.GetValues(typeof(ConditionType)).Cast<ConditionType>().Where(x => x != ConditionType.None && x != notThisCondition).ToList().RandomElement();

        if (rewardType == RewardType.Card)
        {
            List<CardType> pool = RaceManager.GetGoalPoolForRace(Game.currentRace);
            // The pool drops the excluded card and every card already rewarded. When nothing is
            // left, a random card is taken that may repeat.
            pool.RemoveAll(x => x == notThisCard || rewardCardTypes.Contains(x));
            rewardCardType = pool.Count > 0 ? pool.RandomElement() : RaceManager.GetRandomCard();
        }
        else
        {
            rewardResources = resourceRewards.RandomElement();
        }
    }

    public int GetConditionThreshold()
    {
        switch (conditionType)
        {
            case ConditionType.HaveColonists:
            case ConditionType.PlayCards:
                // `GainOxygen` and `GainMetal` fall to the default of 4.
                return 2;
            case ConditionType.SettleColonists:
            case ConditionType.ExploreSectors:
                return 3;
            case ConditionType.GainHydrogen:
                return 5;
            default:
                return 4;
        }
    }

    public string GetConditionText(bool showProgress)
    {
        string text;
        switch (conditionType)
        {
            case ConditionType.SettleColonists:
                // Doubled braces survive `string.Format` as the icon code, so this becomes "Settle
                // 3 {P}".
                text = "Settle {0} {{P}}";
                break;
            case ConditionType.HaveColonists:
                text = "Have {0} more {{P}} on the board";
                break;
            case ConditionType.GainHydrogen:
                text = "Gain {0}{{H}}";
                break;
            case ConditionType.GainOxygen:
                text = "Gain {0}{{O}}";
                break;
            case ConditionType.GainMetal:
                text = "Gain {0}{{M}}";
                break;
            case ConditionType.PlayCards:
                text = "Play {0} cards";
                break;
            default:
                text = "Explore {0} sectors";
                break;
        }
        text = string.Format(text, GetConditionThreshold());
        if (showProgress)
        {
            // Progress is capped for display: 5 of 3, for example, shows "(3/3)".
            text += string.Format(" ({0}/{1})", Mathf.Min(goalProgress, GetConditionThreshold()), GetConditionThreshold());
        }
        return Card.AddIcons(text);
    }

    // The count this goal watches, as the board, the player and the hand show it now.
    int CurrentValue()
    {
        Board board = Singleton<Board>.Instance;
        switch (conditionType)
        {
            case ConditionType.SettleColonists:
                return board.NumSettled();
            case ConditionType.HaveColonists:
                return board.AllCells().Sum(x => x.NumColonists());
            case ConditionType.GainHydrogen:
                // Resource conditions count only rises, so spending never takes progress back.
                return Singleton<Player>.Instance.NumResource(ResourceType.Hydrogen);
            case ConditionType.GainOxygen:
                return Singleton<Player>.Instance.NumResource(ResourceType.Oxygen);
            case ConditionType.GainMetal:
                return Singleton<Player>.Instance.NumResource(ResourceType.Metal);
            case ConditionType.PlayCards:
                // Played cards are the sector types whose enum values lie from 100 up to 299.
                return board.AllCells().Count(x => (int)x.GetCardType() >= 100 && (int)x.GetCardType() < 300);
            case ConditionType.ExploreSectors:
                return board.AllCells().Count(x => x.GetCardType() != CardType.None);
        }
        return 0;
    }

    // The first check of a goal takes the state as its starting point; later checks add what has risen since.
    public bool IsComplete()
    {
        // Returning here leaves `lastValue` as it was. A rise while goals are off is therefore
        // counted at the next enabled check.
        if (!Singleton<Game>.Instance.GoalsEnabled())
        {
            return false;
        }
        int value = CurrentValue();
        // The first check only records a baseline. Later, from 4 to 6 adds 2; a drop to 3 adds
        // nothing but lowers the baseline, so a return to 5 adds 2 more.
        bool rose = watching && value > lastValue;
        if (rose)
        {
            goalProgress += value - lastValue;
        }
        watching = true;
        lastValue = value;
        // A met goal returns before the display update; the caller handles completion.
        if (goalProgress >= GetConditionThreshold())
        {
            return true;
        }
        if (rose)
        {
            Singleton<Game>.Instance.UpdateGoalDisplay();   // show the new progress
        }
        return false;
    }

    public static void ProcessReward(Goal goal)
    {
        if (goal.rewardType == RewardType.Card)
        {
            // Recorded before the draw so any goal built later leaves this card out of its pool.
            rewardCardTypes.Add(goal.rewardCardType);
            Singleton<CardManager>.Instance.DrawCard(goal.rewardCardType, 7, false);
        }
        else
        {
            Singleton<Player>.Instance.Gain(goal.rewardResources, null);
        }
    }

    public static bool GoalInProgress()
    {
        return Singleton<Game>.Instance.currentGoal != null && Singleton<Game>.Instance.GoalsEnabled();
    }

    // Fission Reactor: the current goal counts as done.
    public static void CompleteGoal()
    {
        goalCompleteOverride = true;
        Singleton<Game>.Instance.CheckGoalCompletion();
        goalCompleteOverride = false;
    }
}
