/*
 * Drives the post-game experience screen. ProcessGameFinished resets the panel, shows the current
 * level and XP, and starts a DOTween sequence that reveals one XP bonus line every half second and
 * then calls IncreaseBar. IncreaseBar saves the gained XP, any level up and the race-unlock game
 * count through SaveManager, and works out which unlock to show. It then either sets the bar,
 * texts and buttons at once or animates them with two one-second tweens whose completion reveals
 * the unlock. A click skips the line reveal or speeds up the tweens, and disabling the object
 * awards the XP early.
 */
using TMPro;
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class UnlockScreen : MonoBehaviour
{
    public tk2dUIItem buttonOkay;
    public TextMeshPro levelText;
    public TextMeshPro tweenText;
    public TextMeshPro mainText;
    public TextMeshPro totalTextMesh;
    public tk2dUIItem buttonQuit;
    public tk2dUIProgressBar progressBar;
    public Transform unlockVisualContainer;
    public SpriteRenderer unlockSprite;
    public tk2dUIItem cardIdeasButton;
    public TextMeshPro raceUnlockProgressText;
    public GameObject cardContainer;
    /// <summary>
    /// Captured before IncreaseBar changes the level, so the bar's end value and the XP text divide
    /// by the requirement of the level the game was played at.
    /// </summary>
    float nextLevelRequirement = 0f;
    float previousExperience = 0f;
    Tweener barTween;
    Tweener xpTextTween;
    /// <summary>
    /// Set by IncreaseBar and read later by the tween completion callbacks, after that method has
    /// returned.
    /// </summary>
    UnlockType unlocked = UnlockType.None;

    /// <summary>
    /// Bonus lines not yet shown; ShowNextLine takes them from the front.
    /// </summary>
    List<string> totalTexts = new List<string>();
    string totalTextString = string.Empty;
    Sequence totalTextSequence;
    int total = 0;

    /// <summary>
    /// Static, so every instance shares it; when false, IncreaseBar awards no XP.
    /// </summary>
    public static bool gainXP = true;

    internal void ProcessGameFinished()
    {
        foreach (Transform child in unlockVisualContainer)
        {
            child.gameObject.DestroySelf();
        }

        ShowTotalTween();

        unlockSprite.gameObject.SetActive(false);

        nextLevelRequirement = UnlockManager.NextLevelRequirment();
        previousExperience = UnlockManager.CurrentExperience();
        // Integer XP divided by the float requirement gives an exact fraction: 150 of 400 gives
        // 0.375.
        progressBar.Value = UnlockManager.CurrentExperience() / nextLevelRequirement;
        levelText.text = string.Format("Level {0}", UnlockManager.CurrentLevel());
        tweenText.text = string.Format("{0}/{1}", UnlockManager.CurrentExperience(), nextLevelRequirement);

        progressBar.slicedSpriteBar.color = Helpers.HexToColor("D88215");
        // Resets the upward scroll that ShowNextLine applies as lines are added.
        totalTextMesh.transform.SetLocalPositionY(309f);

        mainText.text = string.Empty;
        raceUnlockProgressText.text = string.Empty;

        // These stay hidden until IncreaseBar, or its bar tween, finishes.
        buttonOkay.gameObject.SetActive(false);
        buttonQuit.gameObject.SetActive(false);
        cardIdeasButton.gameObject.SetActive(false);
        cardContainer.SetActive(false);
    }

    private void IncreaseBar()
    {
        IncreaseBar(true);
    }

    private void IncreaseBar(bool tweenBar)
    {
        unlocked = UnlockType.None;
        mainText.text = string.Format("Next unlock at level {0}", UnlockManager.GetNextUnlockLevel());
        // The gain is the total built by ShowTotalTween, which must have run first.
        int value = total;
        int startingValue = UnlockManager.CurrentExperience();
        if (UnlockManager.GetNextUnlockLevel() < 0)
        {
            mainText.text = "You have unlocked everything XP can gain! Submit card ideas below!\n\n";
            cardIdeasButton.gameObject.SetActive(true);
        }

        if (gainXP == false)
        {
            mainText.text = "You can only gain XP from abandoning 3 games per day.";
            value = 0;
        }

        // The old XP and the gain are saved before the new XP is written.
        SaveManager.SetInt("PreviousUnlockExperience", UnlockManager.CurrentExperience());
        SaveManager.SetInt("ExperienceGained", value);
        startingValue += value;
        bool gainedLevel = false;
        // At most one level is gained per call, and only the surplus over that single requirement
        // stays as XP. For example, 350 + 170 against 400 leaves 120 and raises the level by one.
        if (startingValue >= UnlockManager.NextLevelRequirment())
        {
            startingValue -= UnlockManager.NextLevelRequirment();
            SaveManager.SetInt("UnlockLevel", UnlockManager.CurrentLevel() + 1);
            gainedLevel = true;
        }
        else
        {
            SaveManager.SetInt("LastUnlockedCard", 0);
        }

        raceUnlockProgressText.text = string.Empty;

        if (RaceManager.GetNextUnlockableRace() != RaceType.None)
        {
            // Race enum values are treated as ordered, so the race after the one just played is
            // its value plus one.
            RaceType nextRace = Game.currentRace + 1;
            // Games count toward the next race only when the player used the race just before it
            // or picked random.
            if (RaceManager.GetNextUnlockableRace() == nextRace || Game.randomClicked)
            {
                int raceUnlockGameTotal = SaveManager.GetInt("raceUnlocksGamesTotal");
                raceUnlockGameTotal++;
                SaveManager.SetInt("raceUnlocksGamesTotal", raceUnlockGameTotal);
                unlocked = UnlockManager.CheckForRaceUnlock(RaceManager.GetNextUnlockableRace() == nextRace);
            }

            // Placeholders 0 and 1 are the games played and required; 2 and 3 name the locked race
            // and the race before it.
            raceUnlockProgressText.text += string.Format("Race Unlock Progress\n{2}: {0}/{1} Games\n(Unlock with {3} or Random)", SaveManager.GetInt("raceUnlocksGamesTotal"), UnlockManager.GetUnlockGamesRequiredForRace(RaceManager.GetNextUnlockableRace()), RaceManager.GetRaceName(RaceManager.GetNextUnlockableRace()), RaceManager.GetRaceName(RaceManager.GetNextUnlockableRace() - 1));
        }

        if (UnlockManager.IsRaceUnlock(unlocked))
        {
            // The progress text is hidden on the game that unlocks a race.
            raceUnlockProgressText.text = string.Empty;
        }

        if (unlocked == UnlockType.None)
        {
            // A level up, or a race unlock recorded as the last unlock, triggers a lookup for a
            // level-based unlock.
            if (gainedLevel || UnlockManager.IsRaceUnlock(UnlockManager.GetLastUnlocked()))
            {
                unlocked = UnlockManager.UnlockTriggeredByLevelUp(UnlockManager.CurrentLevel());
            }
        }

        // Even without a level up, a level-based unlock is looked up whenever one exists at or
        // below the current level.
        if (unlocked == UnlockType.None && UnlockManager.GetUnlockTypeForLevelOrBelow(UnlockManager.CurrentLevel()) != UnlockType.None)
        {
            unlocked = UnlockManager.UnlockTriggeredByLevelUp(UnlockManager.CurrentLevel());
        }

        // From here CurrentExperience returns the new XP, which the end values of the bar and text
        // read.
        SaveManager.SetInt("UnlockExperience", startingValue);

        float endBarValue = UnlockManager.CurrentExperience() / nextLevelRequirement;
        Color endColor = Helpers.HexToColor("D88215");
        // On a level up the bar fills to 1 and turns white, because the leftover XP belongs to the
        // next level.
        if (gainedLevel)
        {
            endColor = Color.white;
            endBarValue = 1f;
        }

        if (tweenBar == false)
        {
            progressBar.slicedSpriteBar.color = endColor;
            levelText.text = string.Format("Level {0}", UnlockManager.CurrentLevel());
            buttonOkay.gameObject.SetActive(true);
            buttonQuit.gameObject.SetActive(true);
            tweenText.text = string.Format("{0}/{1}", UnlockManager.CurrentExperience(), nextLevelRequirement);

            progressBar.Value = endBarValue;
            if (gainedLevel)
            {
                tweenText.text = "Level Up!";
                GameObject obj = Helpers.Create("OrangeExplosion", progressBar.transform);
                obj.transform.localPosition = new Vector3(-200f, 0f);
                // Reparented under the unlock container so the later clearing destroys it. Its
                // localPosition was set relative to the bar, and reparenting keeps its world
                // position.
                obj.transform.parent = unlockVisualContainer;
            }

            if (unlocked != UnlockType.None)
            {
                ShowUnlocked(unlocked);
            }
        }
        else
        {
            // SetUpdate(true) runs both tweens on unscaled time, so they still animate when
            // Time.timeScale is 0.
            barTween = DOVirtual.Float(progressBar.Value, endBarValue, 1f, delegate (float barValue)
            {
                progressBar.Value = barValue;
            }).SetUpdate(true).OnComplete(delegate ()
            {
                progressBar.slicedSpriteBar.color = endColor;
                levelText.text = string.Format("Level {0}", UnlockManager.CurrentLevel());
                buttonOkay.gameObject.SetActive(true);
                buttonQuit.gameObject.SetActive(true);
            });

            float endValue = UnlockManager.CurrentExperience();
            // On a level up the text counts up to the full requirement rather than to the leftover
            // XP.
            if (gainedLevel) endValue = nextLevelRequirement;
            xpTextTween = DOVirtual.Float(previousExperience, endValue, 1f, delegate (float experienceValue)
            {
                tweenText.text = string.Format("{0}/{1}", (int)experienceValue, nextLevelRequirement);
            }).SetUpdate(true).OnComplete(delegate ()
            {
                if (gainedLevel)
                {
                    tweenText.text = "Level Up!";
                    GameObject obj = Helpers.Create("OrangeExplosion", progressBar.transform);
                    obj.transform.localPosition = new Vector3(-200f, 0f);
                    obj.transform.parent = unlockVisualContainer;
                }

                if (unlocked != UnlockType.None)
                {
                    ShowUnlocked(unlocked);
                }
            });
        }
    }

    private void ShowUnlocked(UnlockType unlocked)
    {
        mainText.text = string.Format("You have unlocked: {0} \n", UnlockManager.GetUnlockTitleText(unlocked) + "\n" + UnlockManager.GetUnlockDescText(unlocked));

        CardType cardType = UnlockManager.GetCardTypeForUnlock(unlocked);
        // Card unlocks show a card preview in the container; any other unlock shows its sprite.
        if (cardType != CardType.None)
        {
            CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", unlockVisualContainer);
            Card card = new Card(cardType);
            cardObject.SetCard(card, true);
            cardObject.MoveSortingLayersForward(true);
        }
        else
        {
            unlockSprite.gameObject.SetActive(true);
            unlockSprite.sprite = UnlockManager.GetUnlockSprite(unlocked);
        }
    }

    private int ShowTotalTween()
    {
        totalTextMesh.text = string.Empty;
        totalTextSequence = DOTween.Sequence();
        totalTexts.Clear();
        total = 0;

        totalTextString = "Experience Gained\n\n";
        totalTextMesh.text = totalTextString;

        // Fixed bonuses are 100 per game, 20 for a win, 50 for random, twice the rank in ranked
        // games, a random 10 to 50, and 200 while at level 1.
        AddXPBonus(100, "Game Finished");
        if (Singleton<RankManager>.Instance.lastResultPlayerWon)
        {
            AddXPBonus(20, "Win Bonus");
        }

        if (Game.randomClicked)
        {
            AddXPBonus(50, "Random Bonus");
        }

        foreach (QuestType quest in UnlockManager.questConditionsMet)
        {
            AddXPBonus(UnlockManager.GetQuestScore(quest), UnlockManager.GetQuestDesc(quest));
            UnlockManager.QuestBonusAwarded(quest);
        }

        if (Game.gameMode == GameMode.Ranked)
        {
            AddXPBonus(Singleton<RankManager>.Instance.currentRank * 2, "Rank Bonus");
        }

        AddXPBonus(Helpers.RandomIntFromRangeInclusive(10, 50), "Fate Bonus");

        if (UnlockManager.CurrentLevel() == 1)
        {
            AddXPBonus(200, "First Game Bonus");
        }

        // A blank line separates the bonuses from the total, and the total line isn't added to
        // itself.
        totalTexts.Add(string.Empty);
        AddXPBonus(total, "Total", false);

        totalTextSequence.AppendInterval(0.5f);
        // One reveal per queued line, each followed by half a second. Five bonuses plus the blank
        // and total lines take 0.5 + 7 × 0.5 = 4 seconds before IncreaseBar runs.
        for (int i = 0; i < totalTexts.Count; i++)
        {
            totalTextSequence.AppendCallback(ShowNextLine);
            totalTextSequence.AppendInterval(0.5f);
        }

        totalTextSequence.AppendCallback(IncreaseBar);

        totalTextSequence.Play();

        return total;
    }

    private void ShowNextLine()
    {
        totalTextString += totalTexts[0] + "\n";
        totalTexts.RemoveAt(0);
        totalTextMesh.text = totalTextString;
        // Counts the pieces of the shown text, including the header and the trailing empty piece.
        // Past 8 pieces the text moves up 20 units for each extra one, so 10 pieces raise it to
        // 349.
        int count = totalTextString.Split('\n').Length - 8;
        if (count > 0)
        {
            totalTextMesh.transform.SetLocalPositionY(309f + 20f * count);
        }
    }

    private void AddXPBonus(int score, string desc, bool addToScore = true)
    {
        totalTexts.Add(string.Format("{0}: +{1}", desc, score));
        if (addToScore)
        {
            total += score;
        }
    }

    private void OnDisable()
    {
        // Disabling the object mid-reveal still awards the XP. Kill(false) stops the sequence
        // without completing it, so its queued IncreaseBar callback doesn't run a second time.
        if (totalTextSequence != null && totalTextSequence.IsPlaying())
        {
            IncreaseBar();
            totalTextSequence.Kill(false);
        }

        foreach (Transform child in unlockVisualContainer)
        {
            child.gameObject.DestroySelf();
        }
    }

    void Update()
    {
        // A click or tap release speeds the XP tweens up threefold. If lines are still being
        // revealed, it instead shows them all and awards the XP at once.
        if (Input.GetMouseButtonUp(0))
        {
            if (xpTextTween != null && xpTextTween.IsPlaying())
            {
                xpTextTween.timeScale = 3f;
                barTween.timeScale = 3f;
            }

            if (totalTextSequence != null && totalTextSequence.IsPlaying())
            {
                while (totalTexts.Count > 0)
                {
                    ShowNextLine();
                }

                totalTextSequence.Kill(false);
                IncreaseBar();
            }
        }
    }
}
