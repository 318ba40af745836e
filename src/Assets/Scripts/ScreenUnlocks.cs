/*
 * Builds the unlocks screen from rank and unlock data. Init clears the grid and creates one
 * progress tile per RaceType except None. Unlocked races get a trophy coloured by rank tier plus
 * wins, rank and next-race unlock progress; locked races get unlock instructions. Init also
 * tallies unlocked races and trophy tiers into a summary text. It runs on every enable, so the
 * screen is rebuilt each time it opens. Escape hides the card collection panel, which
 * ToggleCardCollection shows and hides.
 */
using System;
using TMPro;
using UnityEngine;

public class ScreenUnlocks : MainMenuScreen
{
    public Transform raceProgressContainer;
    public TextMeshPro globalUnlockProgressTextMesh;
    public TextMeshPro generalProgressTextMesh;
    public TextMeshPro totalWinsTextMesh;

    /// <summary>
    /// Rank thresholds: 20 shows a trophy, 30 adds the gold particle and colour, and 40 sets the
    /// top colour tier. A rank-40 race counts toward both the gold tally and the top tally.
    /// </summary>
    public const int PLAT_RANK = 40;
    public const int GOLD_RANK = 30;
    public const int TROPHY_RANK = 20;
    public GameObject cardCollectionGameObject;

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            cardCollectionGameObject.SetActive(false);
        }
        base.Update();
    }

    internal void Init()
    {
        // Old tiles are destroyed so repeated enables do not stack duplicate tiles.
        foreach ( Transform t in raceProgressContainer)
        {
            t.gameObject.DestroySelf();
        }
        int numRaceTrophies = 0;
        int numPlatTrophies = 0;
        int numGoldTrophies = 0;
        int totalRaces = 0;
        int numUnlockedRaces = 0;
        float x = 0;
        float y = 0f;
        RaceType lastRaceType = RaceType.None;
        foreach ( RaceType raceType in Enum.GetValues(typeof(RaceType)))
        {
            if (raceType == RaceType.None)
            {
                continue;
            }
            string description = string.Empty;
            RaceUnlockProgressObject raceProgressObject = Helpers.CreateInstance<RaceUnlockProgressObject>("RaceUnlockProgressObject", raceProgressContainer, true);
            description = RaceManager.GetRaceName(raceType);
            // Visibility is set from rank for every race here. Locked races have both objects
            // hidden again below.
            raceProgressObject.trophyRenderer.gameObject.SetActive(RankManager.GetRank(GameMode.Ranked, raceType) >= TROPHY_RANK);
            raceProgressObject.goldParticle.gameObject.SetActive(RankManager.GetRank(GameMode.Ranked, raceType) >= GOLD_RANK);


            totalRaces++;
            if (UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(raceType)))
            {
                if (RankManager.GetRank(GameMode.Ranked, raceType) >= PLAT_RANK)
                {
                    numPlatTrophies++;
                    numGoldTrophies++;
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("4EB785FF");
                }
                else if (RankManager.GetRank(GameMode.Ranked, raceType) >= GOLD_RANK)
                {
                    numGoldTrophies++;
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("F7DE08FF");
                }
                else
                {
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("C3C3C3");
                }
                if (RankManager.GetRank(GameMode.Ranked, raceType) >= TROPHY_RANK)
                {
                    numRaceTrophies++;
                }
                numUnlockedRaces++;
                // Enum arithmetic gives the following RaceType value, whose unlock state decides
                // whether games-toward-unlock progress is shown.
                RaceType nextRace = raceType + 1;
                if (UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(raceType)))
                {
                    description += string.Format("\n\nWins: {0}", RankManager.GetNumWins(GameMode.Ranked, raceType));
                    description += string.Format("\nRank: {0}", RankManager.GetRank(GameMode.Ranked, raceType));
                }
                if (!UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(nextRace)))
                {
                    // The games count is one shared total read from raceUnlocksGamesTotal, not a
                    // count per race.
                    description += string.Format("\n\n\nUnlock Games: {0}/{1}", SaveManager.GetInt("raceUnlocksGamesTotal", 0),
                        UnlockManager.GetUnlockGamesRequiredForRace(nextRace));

                }
            }
            else
            {
                raceProgressObject.trophyRenderer.gameObject.SetActive(false);
                raceProgressObject.goldParticle.gameObject.SetActive(false);
                // lastRaceType holds the race handled in the previous iteration, so a locked race
                // names the race before it in enum order. The required game count fills both {1}
                // slots.
                description += string.Format("\n\nPlay {1} games with {0}\n\n-or-\n\nWin 1 game at Rank {1}+ with {0} to unlock!", RaceManager.GetRaceName(lastRaceType), UnlockManager.GetUnlockGamesRequiredForRace(raceType));
            }
            raceProgressObject.progressText.text = description;
            raceProgressObject.transform.SetLocalPositionX(x);
            raceProgressObject.transform.SetLocalPositionY(y);
            // Tiles step 250 units right and wrap once x passes 1100. x runs 0, 250, 500, 750 and
            // 1000; then 1250 wraps to 0 and y drops 410, giving five tiles per row.
            x += 250f;
            if (x > 1100f)
            {
                x = 0;
                y -= 410f;
            }
            lastRaceType = raceType;
        }

        totalWinsTextMesh.text = string.Format("Total Wins: {0}", RankManager.GetWinsTotal(GameMode.Ranked));

        globalUnlockProgressTextMesh.text = string.Format("Total Unlock Progress: {0}/{1}", UnlockManager.unlockedUnlockables.Count, UnlockManager.allUnlockables.Count);
        var generalText = string.Format("Races Unlocked : {0}/{1}", numUnlockedRaces, totalRaces);
        // Each tally gets a trophy icon appended once it covers every race.
        if (numUnlockedRaces >= totalRaces)
        {
            generalText += Card.AddIcons(" {T}");
        }

        generalText += string.Format("\nRace Trophies (Rank {2}): {0}/{1}", numRaceTrophies, totalRaces, TROPHY_RANK);
        if (numRaceTrophies >= totalRaces)
        {
            generalText += Card.AddIcons(" {T}");
        }
        // The gold and top-tier lines appear only once at least one such trophy has been earned.
        if (numGoldTrophies > 0)
        {
            generalText += string.Format("\nGold Race Trophies (Rank {2}): {0}/{1}", numGoldTrophies, totalRaces, GOLD_RANK);
            if (numGoldTrophies >= totalRaces)
            {
                generalText += Card.AddIcons(" {T}");
            }
        }
        if (numPlatTrophies > 0)
        {
            generalText += string.Format("\nAlien Race Trophies (Rank {2}): {0}/{1}", numPlatTrophies, totalRaces, PLAT_RANK);
            if (numPlatTrophies >= totalRaces)
            {
                generalText += Card.AddIcons(" {T}");
            }
        }
        generalProgressTextMesh.text = generalText;

    }

    private void ToggleCardCollection()
    {
        // Flips the panel's active state; Update also hides it when Escape is pressed.
        cardCollectionGameObject.gameObject.SetActive(!cardCollectionGameObject.activeSelf);
    }

}
