/*
 * Runs one match from setup to game over. NewLevel resets the shared managers and goal state, then
 * after a short delay StartTurn either restores a quick save or begins round one. Each turn moves
 * through input states set by GoToState. EndTurn charges oxygen for exposed colonists and then
 * either enters the Suffocating state or calls GoToNextTurn, which plays production abilities as a
 * timed tween sequence before calling StartTurn again. GameOver closes the match only once and
 * picks rank, placement or leaderboard handling from the static gameMode, which this class reads
 * but never assigns, so it must be set before NewLevel runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityStandardAssets.ImageEffects;

public class Game : Singleton<Game> {
    /// <summary>
    /// Seconds left in the current turn. StartTurn resets it to TURN_LIMIT, ProcessTurnTimer counts
    /// it down and AddTime extends it.
    /// </summary>
    public float turnTimer = TURN_LIMIT;
    /// <summary>
    /// Last round number. NewLevel overwrites it from the current rank, and when currentRound
    /// reaches it EndTurn ends the match as a loss.
    /// </summary>
    public int finalRound = 8;

    /// <summary>
    /// The mode flags are static, so they keep their values across Application.LoadLevel. NewLevel
    /// reloads practiceMode, accessibilityMode and xsMode from saved settings, while hardcoreMode
    /// and randomClicked keep whatever value was set before the scene started.
    /// </summary>
    public static bool randomClicked = false;
    public static bool practiceMode = false;
    public static bool speedMode = false;
    public static bool accessibilityMode = false;
    public static bool xsMode = false;
    public static bool hardcoreMode = false;

    public bool freeExplore = false;
    public Camera tk2dCamera;
    public Camera mainCamera;
    public InputState inputState;
    public List<TextMeshPro> hoverOpenCloseText = new List<TextMeshPro>();
    public GameObject helpPanel;
    public const float TURN_LIMIT = 90;
    public tk2dUIProgressBar ropeProgressBar;
    /// <summary>
    /// Turn timer value at the last tick sound; ProcessTurnTimer plays a tick each time the timer
    /// falls tick_interval below it.
    /// </summary>
    float lastSecond;
    /// <summary>
    /// Turn timer value at the last autosave; ProcessTurnTimer saves again once the timer is 5
    /// seconds below it.
    /// </summary>
    float lastTime;

    public tk2dUIItem continueTutorialButton;
    public tk2dUIItem helpButton;
    public tk2dUIItem undoButton;
    public tk2dUIItem xpButton;
    /// <summary>
    /// Gap between tick sounds: 1 second, or 0.5 seconds once fewer than 5 seconds remain.
    /// </summary>
    float tick_interval = 1;

    public GameObject tutorialAnim;

    bool mainMenuPopup = false;
    bool MODE_HAS_TIMER = false;

    public int playerScoreGoal;
    public TextMeshPro playerScoreText;
    public TextMeshPro habitatsText;
    public TextMeshPro oxygenDepletionText;
    public TextMeshPro militaryTotalText;
    public SpriteRenderer militaryTotalSprite;

    public TextMeshPro roundText;
    public TextMeshPro handIsFullText;
    public TextMeshPro pinchTextMesh;
    public TextMeshPro readyColonistsText;
    public bool gameLoadChecked = true;

    /// <summary>
    /// Set by GameOver so the end-of-match work runs only once. Update also checks it to ignore
    /// Escape after the match ends. NewLevel clears it.
    /// </summary>
    bool mGameOver = false;
    public tk2dSlicedSprite endTurnButtonUp;
    public CardType showcaseCardOverride = CardType.None;

    public bool deckRanOut = false;
    public int numCardsPlayedOneTurn;
    public int numEnemiesKilledOneTurn;


    public int currentRound = 0;
    public Goal currentGoal;
    public TextMeshPro currentGoalText;
    public TextMeshPro goalTitleText;
    public TextMeshPro rewardTitleText;
    public Transform rewardContainer;
    GameObject rewardObject;
    public CardObject rewardCard;

    public GameObject undoDisplayGo;
    public PingPongMover helpPingPongMover;

    public UnlockScreen unlockScreen;

    float tipTimer = 0;
    public ReminderText currentReminderText;
    public TextMeshPro raceText;
    public CardType changeWorldType;
    public Transform hoverCardContainer;
    public Transform hoverCardParent;
    public Bloom bloom;

    public SpaceSceneManager spaceSceneManager;
    public GameObject currentRulesPage;
    int currentRulesNum = 0;
    /// <summary>
    /// Blocks GoToNextTurn from advancing the round twice within one end of turn. EndTurn clears
    /// it.
    /// </summary>
    bool goneToNextTurn = false;
    Sequence doProductionAbilitySequence;
    public TooltipShower raceTooltip;
    public TextMeshPro tipText;

    public CardType chooseCellCardType;

    /// <summary>
    /// Pause in seconds between production steps. DoProductionAbilities recomputes it every turn.
    /// </summary>
    float GAIN_POINTS_DELAY = 2;
    public GameObject tutorialQuitPopup;
    public TextMeshPro productionTotalsTextMesh;
    public TextMeshPro additionalCardInfoTextMesh;
    public TooltipShower roundTextTooltip;
    public TooltipShower oxygenTooltip;
    public RoundText roundOverText;

    public SpriteRenderer raceSprite;
    public Transform handTransform;

    public static GameMode gameMode = GameMode.Ranked;
    internal static RaceType currentRace = RaceType.Therlunai;
    
    
    /// <summary>
    /// Once the player has opened the full rules, the bouncing help hint stays off in later
    /// matches.
    /// </summary>
    void Start() {
        if (SaveManager.GetBool("fullHelpClicked", false)) {
            helpPingPongMover.enabled = false;
        }
        NewLevel();
    }


    /// <summary>
    /// Escape opens the quit or save menu, except after GameOver has run.
    /// </summary>
    void Update() {
        if (IsGameOver()) {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape)) {
            ShowMenuPopup();
        }
    }

    /// <summary>
    /// Ends the match as a win as soon as enough colonists are settled. In IzuMode the goal is 999,
    /// so in practice that match ends at the final round.
    /// </summary>
    internal void CheckGameOver() {
        if (Singleton<Board>.Instance.NumSettled() >= playerScoreGoal) {
            GameOver(true);
        }
    }

    internal void UpdateScores() {

    }

    /// <summary>
    /// The countdown runs only when the mode has a timer, no popup is open and no rules page is
    /// shown, so reading rules or a popup pauses the turn.
    /// </summary>
    void ProcessTurnTimer() {
        if (ModeHasTimer() && !Singleton<PopupManager>.Instance.IsShowingPopup() && currentRulesPage == null) {
            turnTimer -= Time.deltaTime;
        }
        // The timer can go 2 seconds below zero before anything happens. On the first expiry ever,
        // a one-time popup explains the rule, resets the timer and hides the bar. After that,
        // expiry only plays a sound and shakes the board.
        if (turnTimer <= -2) {
            if (!SaveManager.GetBool("FirstTimerFinished", false)) {
                Singleton<PopupManager>.Instance.ShowPopupOneButton("Whoa! Each turn you have a set amount of time to complete all of " +
                    "your actions, and you seem to have run out! I 'll reset the timer this time, but you'll have to be a little quicker to " +
                    "push back the hordes from now on. A countdown bar will appear when you're running low.", null, null);
                turnTimer = TURN_LIMIT;
                ropeProgressBar.gameObject.SetActive(false);
                SaveManager.SetBool("FirstTimerFinished", true);
            } else {
                Singleton<SoundManager>.Instance.PlaySound("beholder");
                Helpers.ShakeBoard(1f, 20f, 10);
            }
        }

        // auto save minimum every 5 seconds to keep timer precise
        if (turnTimer >= 0 && turnTimer <= lastTime - 5)
        {
            lastTime = turnTimer;
            SaveManager.SetInt("currentTimer", (int)Singleton<Game>.Instance.turnTimer);
        }

        // Below 20 seconds the rope bar fills as (20 - turnTimer) / 20. For example, 15 seconds
        // left gives 0.25 and 0 seconds gives 1.
        if (turnTimer <= 20) {
            ropeProgressBar.Value = ((20 - turnTimer) / 20);
            tick_interval = turnTimer < 5 ? 0.5f : 1f;

            // A tick plays each time the timer drops a full interval below the last tick. With 4
            // seconds left, that means one tick every half second.
            if (turnTimer >= 0 && turnTimer <= lastSecond - tick_interval) {
                lastSecond = turnTimer;
                if (turnTimer <= 20) {
                    Singleton<SoundManager>.Instance.PlaySound("click");
                }
            }

            // The bar slides in from below only the first time it is needed; later frames find it
            // already active and skip this.
            if (!ropeProgressBar.gameObject.activeSelf) {
                ropeProgressBar.transform.SetLocalPositionY(-700);
                ropeProgressBar.transform.DOLocalMove(Vector3.zero, 0.5f)
                    .OnComplete(delegate {
                        Singleton<SoundManager>.Instance.PlaySound("lowdrop");
                        ropeProgressBar.transform.DOShakePosition(1, 10f, 10);
                    })
                    .Play();
                ropeProgressBar.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The menuPopup flag on PopupManager stops a second menu from opening while one is up.
    /// Tutorial games toggle their own quit popup instead.
    /// </summary>
    void ShowMenuPopup() {
        if (Singleton<PopupManager>.Instance.menuPopup) {
            return;
        }
        
        if (IsTutorialMode()) {
            ToggleTutorialQuitPopup();
            return;
        }

        this.CallActionDelayed(delegate {
            // Placement and Izu matches offer to keep the result now, using the same rank
            // calculation and leaderboard call as GameOver.
            if (gameMode == GameMode.PlacementMatch) {
                String newPlacementRank = String.Format("Nice job!\n\nWould you like to set your rank to {0}.", PlacementMatchRankResult());
                
                Singleton<PopupManager>.Instance.menuPopup = true;

                if (!Singleton<PopupManager>.Instance.IsShowingPopup()) {
                    Singleton<PopupManager>.Instance.ShowPopupThreeButtons(newPlacementRank, "Set Rank", SetPlacementRank, "Main Menu", LoadMainMenu, "Cancel", null, "PopupThreeButtons");
                }
            } else if (gameMode == GameMode.IzuMode) {
                String newIzuScore = String.Format("Nice job!\n\nWould you like to submit your score: {0}.", Singleton<Board>.Instance.NumSettled());

                Singleton<PopupManager>.Instance.menuPopup = true;

                if (!Singleton<PopupManager>.Instance.IsShowingPopup()) {
                    Singleton<PopupManager>.Instance.ShowPopupThreeButtons(newIzuScore, "Submit Score", SetIzuValueAndQuit, "Main Menu", LoadMainMenu, "Cancel", null, "PopupThreeButtons");
                }
            } else {
                Singleton<PopupManager>.Instance.menuPopup = true;
                // After a save has been loaded, quitting offers only Abandon, so the player cannot
                // save again until the next turn.
                if (SaveManager.GetInt("saveLoadedCount", -1) > 0) {
                    // don't save
                    Singleton<PopupManager>.Instance.ShowPopupTwoButtons("You have already loaded this save. End the turn to save again.", "Abandon", Abandon, "Cancel", null, "PopupTwoButtons");
                } else {
                    string saveText = "Save and quit?";
                    if (RankManager.gameInProgress && !Game.practiceMode) {
                        saveText += "\n\n(Quitting a game in progress counts as a loss.)";
                    }
                    // The Save button only loads the main menu. The quick save that StartTurn and
                    // ChooseGoal already wrote stays on disk, so the match can be resumed.
                    Singleton<PopupManager>.Instance.ShowPopupThreeButtons(saveText, "Abandon", Abandon, "Cancel", null, "Save", LoadMainMenu, "PopupThreeButtons");
                }
            }
        });

    }

    /// <summary>
    /// Deletes the quick save before submitting, so the submitted weekly score cannot be resumed
    /// and submitted again, then continues into the normal post-game flow.
    /// </summary>
    void SetIzuValueAndQuit() {
        QuickSaveManager.DeleteSave();
        LeaderboardManager.SetLeaderboardValue(Singleton<Board>.Instance.NumSettled(), ScreenIzu.GetLeaderboardName());
        HandleGameOverPopupClicked();
    }

    /// <summary>
    /// Once extra time lifts the timer back to 20 seconds or more, the rope bar hides.
    /// ProcessTurnTimer brings it back the next time the timer falls to 20.
    /// </summary>
    internal void AddTime(int timeAmount) {
        turnTimer += timeAmount;
        if (turnTimer >= 20) {
            ropeProgressBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keyboard shortcuts that change resources, cards, board, goals, unlocks and the match result
    /// directly.
    /// </summary>
    void DebugInput() {
        if (Input.GetKeyUp(KeyCode.Alpha1)) {
            Singleton<Player>.Instance.GainResource(ResourceType.Hydrogen, 2);
        }

        if (Input.GetKeyUp(KeyCode.Alpha2)) {
            Singleton<Player>.Instance.GainResource(ResourceType.Oxygen, 1);
        }

        if (Input.GetKeyUp(KeyCode.Alpha3)) {
            Singleton<Player>.Instance.GainResource(ResourceType.Metal, 1);
        }

        if (Input.GetKeyUp(KeyCode.Alpha4)) {
            Card.DrawCard();
        }

        if (Input.GetKeyUp(KeyCode.Alpha5)) {
            Singleton<Board>.Instance.GetCenterCell().SpawnColonists(1);
        }

        if (Input.GetKeyUp(KeyCode.Alpha6)) {
            Singleton<Board>.Instance.GetCenterCell().bonusHabitats++;
            Singleton<Player>.Instance.UpdateResourceDisplay();

        }

        if (Input.GetKeyUp(KeyCode.G)) {
            ShowNewGoalChoice();
        }

        if (Input.GetKeyUp(KeyCode.E)) {
            UnlockManager.ProcessGameFinished();
        }

        if (Input.GetKeyUp(KeyCode.F)) {
            Singleton<Board>.Instance.exploreCell = Singleton<Board>.Instance.GetCenterCell();
            Singleton<Player>.Instance.ShowFTLEvent(Singleton<Board>.Instance.GetCenterCell());
        }

        // Deletes the save before NewLevel so StartTurn finds no save to load, and deletes it
        // again one second later, after StartTurn has written a fresh one.
        if (Input.GetKeyUp(KeyCode.N)) {
            QuickSaveManager.DeleteSave();
            NewLevel();
            this.CallActionDelayed(() => QuickSaveManager.DeleteSave(), 1f);
        }

        if (Input.GetKeyUp(KeyCode.M)) {
            Singleton<Board>.Instance.GetCenterCell().bonusMilitary += 10;
            Singleton<Player>.Instance.UpdateResourceDisplay();
        }

        if (Input.GetKeyUp(KeyCode.P)) {
            UnlockManager.PrintStatus();
        }

        if (Input.GetKeyUp(KeyCode.R)) {
            UnlockManager.ResetUnlocks(true);
        }

        if (Input.GetKeyUp(KeyCode.Y)) {
            UnlockManager.ResetUnlocks(false);
        }

        if (Input.GetKeyUp(KeyCode.U)) {
            UnlockManager.UnlockAll();
        }

        if (Input.GetKeyUp(KeyCode.W)) {
            GameOver(true);
        }

        if (Input.GetKeyUp(KeyCode.L)) {
            GameOver(false);
        }

        if (Input.GetKeyUp(KeyCode.T)) {
            turnTimer = 21f;
        }

        if (Input.GetKeyUp(KeyCode.G)) {
            RaceManager.GenerateWeeklyCards(false);
        }
    }

    void SetupDebugBoard() {
        Singleton<Board>.Instance.ClearBoard();
    }

    /// <summary>
    /// Order matters here. Static leftovers from the previous match (scavenges, unlock state, hover
    /// cards) are cleared first. Then the score goal and round count are set from rank, and the
    /// card, player and board managers are initialised. StartTurn is only scheduled, 0.3 seconds
    /// later, so the goal and round state set below are in place before it runs.
    /// </summary>
    public void NewLevel() {
        Card.scavengesList.Clear();
        UnlockManager.Init();
        UnlockScreen.gainXP = true;
        Singleton<RankManager>.Instance.NewLevel();
        foreach (Transform item in hoverCardContainer) {
            item.gameObject.DestroySelf();
        }
        raceTooltip.textToShow = UnlockManager.GetUnlockDescText(UnlockManager.GetUnlockTypeForRace(currentRace));
        unlockScreen.gameObject.SetActive(false);

        // Score goal and round count both come from the current rank. Placement and Izu matches
        // override the goal below.
        playerScoreGoal = GenerationValues.PlayerScoreGoal(Singleton<RankManager>.Instance.currentRank);
        finalRound = GenerationValues.GetNumRounds(Singleton<RankManager>.Instance.currentRank);
        Singleton<SpaceSceneManager>.Instance.SwitchScene();
        practiceMode = SaveManager.GetBool("practiceModeEnabled", false);
        accessibilityMode = SaveManager.GetBool("accessibilityModeEnabled", false);
        xsMode = SaveManager.GetBool("xsModeEnabled", false);
        // Extra-small mode moves the hand up to y = 200.
        if (xsMode) {
            handTransform.SetLocalPositionY(200);
        }
        undoButton.gameObject.SetActive(true);
        UpdateAccesibilityMode();
        currentGoal = null;
        UpdateGoalDisplay();
        Singleton<PopupManager>.Instance.ClearQueue();
        Singleton<PopupManager>.Instance.DismissPopup();

        // Placement matches use the goal of the highest placement rank. Izu uses 999, which is
        // effectively unreachable, so only the final round ends that match.
        if (gameMode == GameMode.PlacementMatch || gameMode == GameMode.IzuMode) {
            playerScoreGoal = GenerationValues.PlayerScoreGoal(Constants.PLACEMENT_MATCH_MAX_RANK);
            if (gameMode == GameMode.IzuMode) {
                playerScoreGoal = 999;
            }
            Singleton<PopupManager>.Instance.ShowPopupOneButton("Settle as many colonists as you can before the end of the final round!", null, null);
        }

        // Each tip is shown once and remembered with a save flag. Tutorial and placement matches
        // skip them all.
        if (SaveManager.GetBool("NewRankReached", true) && !IsTutorialMode() && gameMode != GameMode.PlacementMatch) {
            RankManager.ShowRankTip(ShowRankText);
        }

        if ((!SaveManager.GetBool("PinchReminderShown", false) && !IsTutorialMode() && gameMode != GameMode.PlacementMatch)) {
            Singleton<PopupManager>.Instance.ShowPopupOneButton("TIP: You can pinch to zoom in on the map and drag your finger to move it around.", null, null);
            SaveManager.SetBool("PinchReminderShown", true);
        }

        if (Singleton<RankManager>.Instance.currentRank > 1 && !SaveManager.GetBool("HoldReminderShown", false) && !IsTutorialMode() && gameMode != GameMode.PlacementMatch) {
            Singleton<PopupManager>.Instance.ShowPopupOneButton("TIP: You can tap and hold the cards in your hand to discard them for a bonus resource.", null, null);
            SaveManager.SetBool("HoldReminderShown", true);
        }

        mGameOver = false;
        Singleton<CardManager>.Instance.Init();
        Singleton<Player>.Instance.Init();
        Singleton<Board>.Instance.Init();

        this.CallActionDelayed(StartTurn, 0.3f);

        // Cleared so the first StartTurn after a new level checks for a quick save to resume.
        gameLoadChecked = false;
        currentRound = 1;
        Goal.rewardCardTypes.Clear();
        Goal.goalProgress = 0;
        // A non-null goal is set here so the first StartTurn does not open the goal choice;
        // StartTurn offers a choice only when currentGoal is null.
        currentGoal = new Goal(RewardType.None, CardType.None, ConditionType.None);
        UpdateGoalDisplay();

        // In hardcore mode the player picks a goal at once, unless a saved match already has one
        // active.
        if (hardcoreMode && !SaveManager.GetBool("currentGoalActive", false)) {
            ShowNewGoalChoice();
        }

        UpdateRoundText();
        UnlockManager.questConditionsMet.Clear();

        SetupHoverCard();

        if (gameMode == GameMode.IzuMode) {
            Singleton<RankManager>.Instance.rankDiamondObj.gameObject.SetActive(false);
            roundTextTooltip.textToShow = "Settle as many colonists as you can before " + 
                "the end of the final round to set a high score!";
        }

        if (hardcoreMode) {
            roundText.color = Constants.takeoverGreen;
            raceText.color = Constants.takeoverGreen;
            oxygenTooltip.textToShow = "You require two oxygen for each exposed colonist at the end of the turn.";
        }

        if (IsTutorialMode()) {
            Singleton<TutorialManager>.Instance.StartTutorial(gameMode);
        }
    }

    /// <summary>
    /// Accessibility mode turns off bloom and every child object of the space scene background.
    /// </summary>
    void UpdateAccesibilityMode() {
        bloom.enabled = !accessibilityMode;
        foreach (Transform item in spaceSceneManager.transform) {
            item.gameObject.SetActive(!accessibilityMode);
        }
    }

    public bool ModeHasTimer() {
        return MODE_HAS_TIMER;
    }

    public bool IsTutorialMode() {
        return gameMode == GameMode.Tutorial;
    }

    /// <summary>
    /// Walks ranks upward from 1 while the settled count is above that rank's score goal, and
    /// returns the first rank whose goal is not exceeded, capped at the placement maximum. If goals
    /// for ranks 1 to 3 were 10, 15 and 20, then 16 settled gives rank 3. The loop also stops
    /// whenever Helpers.WhileLoopTick returns false.
    /// </summary>
    public int PlacementMatchRankResult() {
        var i = 1;
        Helpers.StartWhileLoopCounter();
        for(; Helpers.WhileLoopTick(true) && Singleton<Board>.Instance.NumSettled() > GenerationValues.PlayerScoreGoal(i); i++) {
        }
        return Mathf.Min(i, Constants.PLACEMENT_MATCH_MAX_RANK);
    }

    void SetPlacementRank() {
        QuickSaveManager.DeleteSave();
        Singleton<RankManager>.Instance.SetRank(PlacementMatchRankResult());
        LoadMainMenu();
    }

    /// <summary>
    /// Runs once per match because of mGameOver. It saves quest progress, deletes the quick save
    /// and clears gameInProgress straight away, but shows the result popups only after a delay. In
    /// placement and Izu modes those popups ignore playerWon and report the score instead.
    /// </summary>
    public void GameOver(bool playerWon, string gameOverText = "Game Over!") {
        if (mGameOver) {
            return;
        }
        SaveManager.SetBool("currentGoalActive", false);
        tipText.text = RankManager.GetNextScrollTip();
        endTurnButtonUp.transform.parent.gameObject.SetActive(false);
        // quest unlocks
        if (playerWon && gameMode == GameMode.Ranked) {
            if (currentRace == RaceType.Human && UnlockManager.QuestActive(QuestType.WinHuman)) {
                UnlockManager.ConditionMet(QuestType.WinHuman);
            }
            if (currentRace == RaceType.Formids && UnlockManager.QuestActive(QuestType.WinFormids)) {
                UnlockManager.ConditionMet(QuestType.WinFormids);
            }
            if (currentRace == RaceType.RakThun && UnlockManager.QuestActive(QuestType.WinRakThun)) {
                UnlockManager.ConditionMet(QuestType.WinRakThun);
            }
            if (currentRace == RaceType.Yon && UnlockManager.QuestActive(QuestType.WinYon)) {
                UnlockManager.ConditionMet(QuestType.WinYon);
            }
            if (currentRace == RaceType.Kuldas && UnlockManager.QuestActive(QuestType.WinKuldas)) {
                UnlockManager.ConditionMet(QuestType.WinKuldas);
            }
        }

        // The random-race quest counts for any finished match, won or lost, if a random race was
        // chosen.
        if (randomClicked && UnlockManager.QuestActive(QuestType.RandomRace)) {
            UnlockManager.ConditionMet(QuestType.RandomRace);
        }

        deckRanOut = false;
        mGameOver = true;
        QuickSaveManager.DeleteSave();

        RankManager.gameInProgress = false;

        // Popups queued during the turn are dropped so the result popup shows next.
        Singleton<PopupManager>.Instance.ClearQueue();
        Singleton<PopupManager>.Instance.DismissPopup();
        
        this.CallActionDelayed(() => {
            if (gameMode == GameMode.PlacementMatch) {
                String newPlacementRank = String.Format("Nice job!\n\nWould you like to set your rank to {0}.", PlacementMatchRankResult());
                
                if (PlacementMatchRankResult() >= Constants.PLACEMENT_MATCH_MAX_RANK) {
                    newPlacementRank = String.Format("You have reached the maximum placment match rank!\n\nWould you like to set your rank to {0}.", PlacementMatchRankResult());
                }

                Singleton<PopupManager>.Instance.ShowPopupTwoButtons(newPlacementRank, "Yes", SetPlacementRank, "Quit", LoadMainMenu, "PopupTwoButtons");
            } else if (gameMode == GameMode.IzuMode) {
                String izuScore = string.Format("Good Game. Well played!\n\nYou settled {0} happy colonists!", Singleton<Board>.Instance.NumSettled());
                if (!Helpers.IsBeta()) {
                    LeaderboardManager.SetLeaderboardValue(Singleton<Board>.Instance.NumSettled(), ScreenIzu.GetLeaderboardName());
                }
                Singleton<PopupManager>.Instance.ShowPopupOneButton(izuScore, HandleGameOverPopupClicked, null);
            } else {
                // Practice matches never reach RankManager, so rank is unchanged.
                if (!practiceMode) {
                    // safe to process game over now
                    RankManager.Instance.ProcessResult(playerWon);
                }

                if (playerWon) {
                    SaveManager.SetBool("tutorialComplete", true);
                    if (practiceMode) {
                        gameOverText = "Practice Mode Victory! (Rank not adjusted)";
                    }
                    Singleton<SoundManager>.Instance.PlaySound("fanfare_full");
                    
                    Singleton<PopupManager>.Instance.ShowPopupOneButton(gameOverText, HandleGameOverPopupClicked, null);
                } else {
                    if (practiceMode) {
                        gameOverText = "Practice Mode Defeat! (Rank not adjusted)";
                    }
                    Singleton<PopupManager>.Instance.ShowPopupOneButton(gameOverText, HandleGameOverPopupClicked, null);

                }
                Singleton<PopupManager>.Instance.ShowFadeSprite();
            }
        });
    }

    public bool IsGameOver() {
        return mGameOver;
    }

    /// <summary>
    /// When the experience bar is shown, only the fade sprite is shown here and the play-again
    /// choice is not offered. In practice mode unlock progress is skipped and the play-again choice
    /// always appears.
    /// </summary>
    void HandleGameOverPopupClicked() {
        if (!practiceMode) {
            UnlockManager.ProcessGameFinished();
        }

        if (UnlockManager.ShowExperienceBar() && !practiceMode) {
            Singleton<PopupManager>.Instance.ShowFadeSprite();
        } else {
            Singleton<PopupManager>.Instance.ShowPopupTwoButtons(
                "Another colony is waiting at the horizon!\n\nPlay again?",
                "Onward!", GoToNextGame, "Main Menu", LoadMainMenu, "PopupTwoButtons"
            );
        }
    }

    public void GoToNextGame() {
        // For random ranked play, a new race is picked from the unlocked races, skipping the
        // current one unless it is the only one left. It is saved so it survives the reload.
        if (gameMode == GameMode.Ranked && randomClicked) {
            var options = RaceManager.GetAllRaceTypes();
            // remove unavailable races
            options.RemoveAll(x => !UnlockManager.IsUnlocked(x));
            // ensure the race isn't the same
            if (options.Count > 1 && options.Contains(currentRace)) {
                options.Remove(currentRace);
            }
            currentRace = options.RandomElement();
            SaveManager.SetInt("currentRace", (int)currentRace);
        }
        NewLevel();
        // reward cards aren't remembered in NewLevel
    }

    /// <summary>
    /// The first call after NewLevel sees gameLoadChecked false. If a quick save exists, it shows
    /// the loading screen and loads on a delayed call instead of showing the round banner. Every
    /// later turn saves at its start, which is the save the menu's Save button keeps.
    /// </summary>
    void StartTurn() {
        Helpers.ClearAndDestroyList(Singleton<TutorialManager>.Instance.tutorialArrows);
        Singleton<Board>.Instance.RemoveSelection();
        turnTimer = TURN_LIMIT;
        lastTime = TURN_LIMIT;
        lastSecond = TURN_LIMIT;
        
        if (QuickSaveManager.SaveExists() && !gameLoadChecked) {
            Singleton<QuickSaveManager>.Instance.loadingScreen.gameObject.SetActive(true);
            Singleton<QuickSaveManager>.Instance.loadingScreen.transform.localPosition = new Vector3(-804f, -455f, -10f);
            this.CallActionDelayed(() => Singleton<QuickSaveManager>.Instance.Load(false));
        } else {
            ShowRoundText();
            this.CallActionDelayed(() => Singleton<QuickSaveManager>.Instance.Save());
        }
        
        gameLoadChecked = true;
        if (!practiceMode) {
            RankManager.gameInProgress = true;
        }

        // Every actor on the board becomes ready again at the start of each turn.
        foreach (Actor actor in Singleton<Board>.Instance.actorsOnBoard) {
            actor.SetReady(true);
        }

        GoToBaseState();
        Singleton<Player>.Instance.UpdateResourceDisplay();

        // A goal is offered only when the last one was completed and cleared, and not while a save
        // is loading, since the loaded data supplies the goal.
        if (currentGoal == null && !QuickSaveManager.loading) {
            ShowNewGoalChoice();
        }

        // The hover panel starts with a placeholder card showing a hint instead of the open-space
        // card text.
        CardObject card = ShowHoveredCard(CardType.OpenSpace, Singleton<Board>.Instance.GetCenterCell());
        if (card != null) {
            card.mainText.text = "Tap a card to see it closer";
            card.mainText.alignment = TextAlignmentOptions.Center;
            card.titleText.text = string.Empty;
            card.passiveText.text = string.Empty;
        }

    }

    /// <summary>
    /// Each state change resets the tip timer and clears board highlights before the state-specific
    /// visuals are drawn, so visuals from the previous state do not carry over.
    /// </summary>
    public void GoToState(InputState inputState) {
        tipTimer = 0;

        this.inputState = inputState;

        // The end-turn button turns green when nothing useful is left: no ready colonists, or no
        // colonist can be activated and no hydrogen remains. Otherwise it is orange.
        endTurnButtonUp.color = Singleton<Board>.Instance.NumReadyColonists() <= 0 || (!Singleton<Board>.Instance.CanActivateColonist() && Singleton<Player>.Instance.NumResource(ResourceType.Hydrogen) <= 0) ? Color.green : Helpers.HexToColor("D88215FF");
        Singleton<Board>.Instance.RemoveSelection();
        undoDisplayGo.gameObject.SetActive(false);
        Singleton<Player>.Instance.UpdateResourceDisplay();

        switch (inputState) {
            case InputState.CastingCard:
                Singleton<Board>.Instance.ShowPlacementsForCard(Singleton<CardManager>.Instance.castingCardType);
                break;
            case InputState.Playing:
                Singleton<Board>.Instance.selectedActor = null;
                Singleton<Board>.Instance.RemoveCellVisuals();
                Singleton<Board>.Instance.RemoveActorZoom();
                Singleton<CardManager>.Instance.canRewindCard = false;
                Singleton<CardManager>.Instance.castingCardType = CardType.None;
                // In the base state every cell with a ready unit is outlined in green.
                foreach (RectCell cell in Singleton<Board>.Instance.AllCells()) {
                    if (cell.HasReadyUnit()) {
                        Singleton<Board>.Instance.ShowSelection(cell.point, Helpers.HexToColor("67A52CFF"));
                    }
                }
                break;
            case InputState.UnitSelected:
                Singleton<Board>.Instance.selectedActor.ShowMoves();
                Singleton<Board>.Instance.selectedActor.cell.ShowActivation();
                if (!CanMove()) {
                    ShowReminderText("No <sprite=\"icons\" name=\"hydrogen\">  left to move with!");
                }
                undoDisplayGo.gameObject.SetActive(true);
                break;
            // Oxygen is negative here. Hardcore counts two oxygen per colonist, so -3 oxygen gives
            // FloorToInt(-1.5) = -2 and the message says 2 more suffocate; normal mode would say
            // 3.
            case InputState.Suffocating:
                int amount = Singleton<Player>.Instance.NumResource(ResourceType.Oxygen);
                if (hardcoreMode) {
                    amount = Mathf.FloorToInt(Singleton<Player>.Instance.NumResource(ResourceType.Oxygen) / 2f);
                }
                Game.Instance.ShowReminderText(String.Format("Not enough <sprite=\"icons\" name=\"oxygen\"> ! {0} more suffocate!", -amount));
                Singleton<Board>.Instance.ShowActorCells();
                break;
            // chooseCellCardType must be set before entering this state. Card types not listed
            // here highlight no cells.
            case InputState.ChooseCellForCard:
                switch (chooseCellCardType) {
                    case CardType.YangTi:
                        Singleton<Board>.Instance.ShowChangeWorldCells();
                        break;
                    case CardType.ArazoaArchives:
                        Singleton<Board>.Instance.ShowAllExplorable();
                        break;
                    case CardType.StimTrialDepot:
                        Singleton<Board>.Instance.ShowAllRefreshable();
                        break;
                    case CardType.HabitatFactory:
                        Singleton<Board>.Instance.ShowAllHabitats(4);
                        break;
                    case CardType.Origin:
                        Singleton<Board>.Instance.ShowDestoryWorldCells();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Moving needs hydrogen, unless the selected actor's cell card gives free moves. A selected
    /// actor must exist when hydrogen is zero, because its cell is read then.
    /// </summary>
    public bool CanMove() {
        if (Singleton<Player>.Instance.NumResource(ResourceType.Hydrogen) > 0) {
            return true;
        } else if (Card.GivesFreeMoves(Singleton<Board>.Instance.selectedActor.cell.GetCardType())) {
            return true;
        }
        return false;
    }

    string GetInputStateText() {
        return inputState.ToString();
    }

    public static string GetInputStateInstructions(InputState state) {
        switch (state) {
            case InputState.Playing:
                return "Select a card in your hand to play";
        }
        return string.Empty;
    }

    /// <summary>
    /// Only centred reminders are tracked: a new centred one destroys the previous centred one,
    /// while other reminders are left alone. A default colour becomes green. A zero origin keeps
    /// the prefab's position, so text cannot be placed exactly at the world origin. Mover and fader
    /// are switched off while scale, colour and position are set, then switched back on.
    /// </summary>
    public ReminderText ShowReminderText(string text, float scale = 20f, Vector3 origin = default(Vector3), Color textColor = default(Color), bool uiText = true, bool centerText = true) {
        if (currentReminderText != null) {
            if (centerText) {
                currentReminderText.gameObject.DestroySelf();
            }
        }
        ReminderText reminderText = Helpers.CreateInstance<ReminderText>("ReminderText");
        reminderText.transform.localScale = Vector3.one * scale;
        reminderText.mover.enabled = false;
        reminderText.fader.enabled = false;
        if (textColor == default) {
            textColor = Color.green;
        }
        reminderText.text.color = textColor;
        if (origin != default(Vector3)) {
            reminderText.transform.position = origin;
        }
        reminderText.mover.enabled = true;
        reminderText.fader.enabled = true;

        reminderText.text.text = text;
        
        // Non-UI reminders go on the TransparentFX layer.
        if (!uiText) {
            reminderText.text.gameObject.layer = (int)Layer.TransparentFX;
        }

        if (centerText) {
            currentReminderText = reminderText;
        }
        return reminderText;
    }

    internal void GoToBaseState() {
        GoToState(InputState.Playing);
    }

    public void ShowRulesPage() {
        helpPingPongMover.enabled = false;
        SaveManager.SetBool("fullHelpClicked", true);
        ShowRulesPage(1);
    }

    /// <summary>
    /// Only one rules page exists at a time. While currentRulesPage is set, ProcessTurnTimer does
    /// not count down.
    /// </summary>
    public void ShowRulesPage(int pageNum) {
        CloseRules();
        currentRulesNum = pageNum;
        currentRulesPage = Helpers.Create($"RulesPage{currentRulesNum}");
    }

    public void NextRulesPage() {
        currentRulesNum++;
        // Pages cycle 1 to 3, or 1 to 4 once hardcore mode is unlocked. From page 3 without the
        // unlock, Next goes to page 1.
        int max = UnlockManager.IsUnlocked(UnlockType.HardcoreMode) ? 4 : 3;
        if (currentRulesNum > max) {
            currentRulesNum = 1;
        }
        ShowRulesPage(currentRulesNum);
        Singleton<SoundManager>.Instance.PlaySound("doo dee");
    }

    public void CloseRules() {
        if (currentRulesPage != null) {
            currentRulesPage.DestroySelf();
        }
        Singleton<SoundManager>.Instance.PlaySound("doo dee");
    }


    /// <summary>
    /// From round 2 on, abandoning is a loss. It uses up one of the abandon XP allowances, starting
    /// at 3. When the allowance reaches 0 and no quest condition was met this match, the match
    /// gives no XP. In round 1 the save is deleted and the player leaves with no result.
    /// </summary>
    void Abandon() {
        if (gameMode == GameMode.IzuMode) {
            LeaderboardManager.SetLeaderboardValue(Singleton<Board>.Instance.NumSettled(), ScreenIzu.GetLeaderboardName());
        }
        if (currentRound >= 2) {
            GameOver(false, $"Your system has been deemed incapable of sustaining life. No further supplies will be sent. \n\nGame over.");
            int abandonCount = SaveManager.GetInt("numAbandonXPGames", 3);
            bool numAbandonCheck = abandonCount >= 1;
            if (UnlockManager.questConditionsMet.Count > 0) {
                numAbandonCheck = true;
            }
            if (numAbandonCheck) {
                // A met quest condition still decrements the counter, so it can go below zero.
                SaveManager.SetInt("numAbandonXPGames", abandonCount - 1);
            } else {
                UnlockScreen.gainXP = false;
            }
        } else {
            DeleteSaveAndLoad();
        }
    }

    void DeleteSaveAndLoad() {
        QuickSaveManager.DeleteSave();
        RankManager.gameInProgress = true;
        RankManager.Instance.Exit();
        LoadMainMenu();
    }

    public void LoadMainMenu() {
        Singleton<PopupManager>.Instance.ClearQueue();
        Application.LoadLevel("mainmenu");
    }

    /// <summary>
    /// Kills every running tween, including the production sequence, so its callbacks do not fire
    /// after the scene is gone.
    /// </summary>
    void OnDestroy() {
        DOTween.KillAll();
    }

    internal void HandleCardPlayed(CardType castCardType) {
        Singleton<Board>.Instance.endOfMoveAction = null;

        Singleton<Player>.Instance.UpdateResourceDisplay();

        ShowEndTurnButton();

    }

    public void UpdateDeckDiscardText() {
    }

    /// <summary>
    /// During the tutorial, ending the turn is allowed only at the EndTurnOne or EndTurnTwo step,
    /// and at EndTurnOne only in round 1.
    /// </summary>
    void EndTurnButtonClicked() {
        if (TutorialManager.InTutorial()) {
            if (!Singleton<TutorialManager>.Instance.IsSpecialStep(SpecialTutorialStep.EndTurnOne) &&
                !Singleton<TutorialManager>.Instance.IsSpecialStep(SpecialTutorialStep.EndTurnTwo)) {
                Game.Instance.ShowReminderText("Follow the tutorial instructions.");
                return;
            } else if (Singleton<TutorialManager>.Instance.IsSpecialStep(SpecialTutorialStep.EndTurnOne) && currentRound > 1) {
                Game.Instance.ShowReminderText("Follow the tutorial instructions.");
                return;
            }
        }

        // With ready colonists left, the player must confirm before the turn ends. Outside the
        // base state, the turn cannot end mid-action.
        if (inputState == InputState.Playing) {
            if (Singleton<Board>.Instance.NumReadyColonists() < 1) {
                EndTurn();
            } else {
                Singleton<PopupManager>.Instance.ShowPopupTwoButtons(string.Format("You have {0} ready colonists. Are you sure you want to end your turn?", Singleton<Board>.Instance.NumReadyColonists()), "End Turn", EndTurn, "Cancel", null, "PopupTwoButtons");
            }
        } else {
            Game.Instance.ShowReminderText("Finish your action first");
        }
    }

    /// <summary>
    /// Clears goneToNextTurn and checks the final round first, so reaching the end of the last
    /// round is a loss before any oxygen is charged. A win must come earlier, through
    /// CheckGameOver.
    /// </summary>
    void EndTurn() {
        goneToNextTurn = false;

        GoToState(InputState.EnemyTurn);
        endTurnButtonUp.transform.parent.gameObject.SetActive(false);

        if (Singleton<PopupManager>.Instance.mCurrentPopup is PopupTutorial) {
            if (Singleton<PopupManager>.Instance.mCurrentPopup != null) {
                Singleton<PopupManager>.Instance.mCurrentPopup.gameObject.SetActive(false);
            }

            Helpers.ClearAndDestroyList(Singleton<TutorialManager>.Instance.tutorialArrows);
        }

        if (currentRound == finalRound) {
            GameOver(false, $"Your system has been deemed incapable of sustaining life. No further supplies will be sent. \n\nGame over.");
            return;
        }
        // Charges oxygen for each exposed colonist: 1 each, or 2 in hardcore. With 3 exposed in
        // hardcore and 4 oxygen, 6 is charged. The last argument compares oxygen with the exposed
        // count, not with the charge.
        Singleton<Player>.Instance.SpendResource(ResourceType.Oxygen,
            Singleton<Board>.Instance.NumExposedColonists() * GetColonistOxygenAmount(),
            Singleton<Player>.Instance.NumResource(ResourceType.Oxygen) >= Singleton<Board>.Instance.NumExposedColonists()
        );
        CheckOxygen();
    }

    /// <summary>
    /// A negative balance means some colonists cannot breathe. The Suffocating state lets the
    /// player resolve that before the round advances; otherwise the next turn starts right away.
    /// </summary>
    void CheckOxygen() {

        if (Singleton<Player>.Instance.NumResource(ResourceType.Oxygen) < 0) {
            GoToState(InputState.Suffocating);
        } else {
            GoToNextTurn();
        }
    }

    /// <summary>
    /// Guarded by goneToNextTurn, so repeated calls from the suffocation path or elsewhere advance
    /// at most one round per end of turn.
    /// </summary>
    public void GoToNextTurn() {
        if (goneToNextTurn) {
            return;
        }
        goneToNextTurn = true;

        // reptilius ability
        if (Singleton<Board>.Instance.HasCardPlayed(CardType.Reptilius)) {
            Singleton<Player>.Instance.SpendResource(ResourceType.Oxygen, Singleton<Player>.Instance.NumResource(ResourceType.Oxygen), true); // absolute
        }
        currentRound++;

        Singleton<Board>.Instance.RemoveCellVisuals(); // this fixes the colonist tooltip bug

        DoProductionAbilities(StartTurn);
    }

    /// <summary>
    /// Builds one tween sequence that runs production cells one by one with pauses, then the
    /// hardcore oxygen step, then the callback. The delay is 2 seconds at rank 2 or below outside
    /// hardcore, and 1 second otherwise. With 3 cells at 2 seconds each, StartTurn runs after 8
    /// seconds.
    /// </summary>
    void DoProductionAbilities(Action callback) {
        GAIN_POINTS_DELAY = Singleton<RankManager>.Instance.currentRank <= 2 && !hardcoreMode ? 2 : 1;
        doProductionAbilitySequence = DOTween.Sequence();
        List<RectCell> productionCells = Singleton<Board>.Instance.GetProductionAbilityCells();

        // wait before checking production abilities (if any exist)
        if (productionCells.Count > 0) {
            doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
        }

        // Each callback reads productionCells[i] when it fires and then advances i, so the k-th
        // callback handles the k-th cell even though all callbacks share one variable.
        int i = 0;
        foreach (var cell in productionCells) {
            void DoProductionAbilityLocal() {
                productionCells[i].DoProductionAbility();
                i += 1;
            }

            doProductionAbilitySequence.AppendCallback(DoProductionAbilityLocal);
            doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
        }

        if (hardcoreMode) {
            doProductionAbilitySequence.AppendCallback(GainHardcoreOxygen);
            doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
        }

        doProductionAbilitySequence.AppendCallback(() => callback());

        doProductionAbilitySequence.Play();

    }

    /// <summary>
    /// For example, 5 settled and 3 exposed colonists give 3 oxygen. The amount fills the second
    /// slot of the Cost.
    /// </summary>
    void GainHardcoreOxygen() {
        // oxygen = settled colonists, up to exposed colonists
        int oxygenAmount = Math.Min(Singleton<Board>.Instance.NumSettled(), Singleton<Board>.Instance.NumExposedColonists());
        Singleton<Player>.Instance.Gain(new Cost(0, oxygenAmount, 0, 0, 0));
        Singleton<Game>.Instance.ShowReminderText(string.Format(Card.AddIcons("Settled {P}  produced {0} {O} !"), oxygenAmount));
    }

    /// <summary>
    /// When a new rank was just reached, the flag is cleared and this banner is skipped, leaving
    /// the rank banner from ShowRankText on screen.
    /// </summary>
    void ShowRoundText() {
        if (SaveManager.GetBool("NewRankReached", false)) {
            SaveManager.SetBool("NewRankReached", false);
            return;
        }
        if (roundOverText != null) {
            roundOverText.gameObject.DestroySelf();
        }
        roundOverText = Helpers.CreateInstance<RoundText>("RoundText");
        roundOverText.roundText.text = string.Format("Round {0}", currentRound);
        if (currentRound == finalRound) {
            roundOverText.roundText.text = "Final Round!";
        }
        UpdateRoundText();
    }

    /// <summary>
    /// The race label is built in steps. Izu replaces the race name and any Random tag with the
    /// challenge title, and the Expert tag is added after that, giving for example "Weekly
    /// Challenge (Expert)".
    /// </summary>
    public void UpdateRoundText() {
        roundText.text = string.Format("Round {0}/{1}", currentRound, finalRound);
        raceText.text = RaceManager.GetRaceName(currentRace);
        if (randomClicked) {
            raceText.text += " (Random)";
        }
        if (gameMode == GameMode.IzuMode) {
            raceText.text = "Weekly Challenge";
        }
        if (hardcoreMode) {
            raceText.text += " (Expert)";
        }
        var sprite = UnlockManager.GetUnlockSprite(UnlockManager.GetUnlockTypeForRace(currentRace));
        // The race icon shows only when an unlock sprite exists and the race is not Human.
        raceSprite.gameObject.SetActive(sprite != null && currentRace != RaceType.Human);
        if (sprite != null) { 
            raceSprite.sprite = sprite;
        }
    }

    /// <summary>
    /// Clears the reward panel before offering two goals, so the display stays empty until
    /// ChooseGoal runs.
    /// </summary>
    void ShowNewGoalChoice() {
        currentGoalText.text = string.Empty;
        goalTitleText.text = string.Empty;
        rewardTitleText.text = string.Empty;
        if (rewardObject != null) {
            rewardObject.DestroySelf();
        }
        rewardObject = null;
        rewardCard = null;

        Goal goal1 = new Goal(RewardType.None, CardType.None, ConditionType.None);
        Goal goal2 = new Goal(RewardType.None, goal1.rewardCardType, goal1.conditionType); // avoid sending the same card twice
        Singleton<PopupManager>.Instance.ShowPopupGoalChoices(goal1, goal2, "PopupGoals");
    }

    /// <summary>
    /// Progress restarts at zero and the new goal is saved at once. The first hardcore goal also
    /// opens rules page 4, one time only.
    /// </summary>
    public void ChooseGoal(Goal goal) {
        goalTitleText.text = "Goal:";
        rewardTitleText.text = "Reward:";
        Goal.goalProgress = 0;
        currentGoal = goal;
        UpdateGoalDisplay();
        QuickSaveManager.Instance.Save();

        if (hardcoreMode && !SaveManager.GetBool("hardcoreRulesShown", false)) {
            Singleton<Game>.Instance.ShowRulesPage(4);
            SaveManager.SetBool("hardcoreRulesShown", true);
        }
    }

    /// <summary>
    /// The checks run in order, so hardcore and placement matches show goals even during the
    /// tutorial. Ranked Human games below rank 2 hide them.
    /// </summary>
    public bool GoalsEnabled() {
        if (hardcoreMode) {
            return true;
        }
        if (gameMode == GameMode.PlacementMatch) {
            return true;
        }
        if (TutorialManager.InTutorial()) {
            return false;
        }
        if (gameMode == GameMode.Ranked && currentRace == RaceType.Human && Singleton<RankManager>.Instance.currentRank < 2) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The reward card or resource card is built only when none exists, so repeated calls for the
    /// same goal reuse it. The completion check is skipped while a save loads, so loaded progress
    /// cannot trigger rewards.
    /// </summary>
    public void UpdateGoalDisplay() {
        if (!GoalsEnabled()) {
            goalTitleText.transform.parent.gameObject.SetActive(false);
            return;
        }
        goalTitleText.transform.parent.gameObject.SetActive(true);
        if (currentGoal == null) {
            currentGoalText.text = "New Goal Next Turn";
            rewardTitleText.text = string.Empty;
            if (rewardObject != null) {
                rewardObject.DestroySelf();
            }
            rewardCard = null;
            rewardObject = null;
        } else {
            rewardTitleText.text = "Reward:";
            // The goal threshold is stored in a static field on Goal, so it must be refreshed
            // whenever the current goal changes.
            Goal.goalThreshhold = currentGoal.GetConditionThreshold();
            currentGoalText.text = currentGoal.GetConditionText(true);
            if (rewardObject == null) {
                if (currentGoal.rewardType == RewardType.Card) {
                    CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", rewardContainer, true);
                    cardObject.SetCard(new Card(currentGoal.rewardCardType), false);
                    cardObject.GetComponentInChildren<BoxCollider>().enabled = false;
                    rewardObject = cardObject.gameObject;
                    rewardCard = cardObject;
                    // Cards with a cost are moved 25 units lower in the reward slot.
                    if (Card.GetCost(cardObject.card.type).HasCost()) {
                        cardObject.transform.SetLocalPositionY(-25);
                    }
                } else if (currentGoal.rewardType == RewardType.Resources) {
                    CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", rewardContainer, true);
                    cardObject.SetCard(new Card(CardType.ResourceCard), false);
                    cardObject.GetComponentInChildren<BoxCollider>().enabled = false;
                    rewardObject = cardObject.gameObject;
                    // Resource rewards show a generic card with the resource list written in.
                    // rewardCard is not set for them.
                    cardObject.passiveText.text = "Gain:\n" + Card.AddIcons(currentGoal.rewardResources.ResourceString()) + "\n\n\n\n\n\n";
                }
            }
        }
        if (!QuickSaveManager.loading) {
            CheckGoalCompletion();
        }
    }

    /// <summary>
    /// A goal completes when its own check passes or when the static override is set. currentGoal
    /// is cleared before the reward is processed, so the display shows "New Goal Next Turn" and the
    /// next StartTurn offers a new choice.
    /// </summary>
    public void CheckGoalCompletion() {
        if (currentGoal == null || QuickSaveManager.loading) {
            return;
        }
        if (currentGoal.IsComplete() || Goal.goalCompleteOverride) {
            Goal.goalProgress = 0;
            Goal goal = currentGoal;
            currentGoal = null;
            Goal.ProcessReward(goal);
            ShowReminderText("Goal Achieved!");
            UpdateGoalDisplay();
        }
    }

    public ConditionType GetCurrentConditionType() {
        if (currentGoal == null) {
            return ConditionType.None;
        }
        return currentGoal.conditionType;
    }

    /// <summary>
    /// Replaces any round banner with the rank banner and brings back the end-turn button.
    /// </summary>
    void ShowRankText() {
        if (roundOverText != null) {
            roundOverText.gameObject.DestroySelf();
        }
        roundOverText = Helpers.CreateInstance<RoundText>("RoundText");
        roundOverText.roundText.text = $"Welcome to Rank {Singleton<RankManager>.Instance.currentRank}!";
        Singleton<Game>.Instance.endTurnButtonUp.transform.parent.gameObject.SetActive(true);
        Helpers.ClearAndDestroyList(Singleton<TutorialManager>.Instance.tutorialArrows);
    }
    
    void ShowQuestPopup() {
        MainMenu.ShowCurrentQuestPopup();
    }

    /// <summary>
    /// Returns null, leaving the last card in place, when there is no card, the input state is not
    /// Playing, or a MirrorAnomaly option is being chosen. Otherwise the container is emptied so
    /// only one hover card exists. With a cell given, the text describes that cell.
    /// </summary>
    internal CardObject ShowHoveredCard(CardType cardType, RectCell hoveredCell) {
        if (cardType == CardType.None || inputState != InputState.Playing || Card.choosingCardOption == CardType.MirrorAnomaly) {
            return null;
        }

        foreach (Transform transform in hoverCardContainer) {
            transform.gameObject.DestroySelf();
        }

        CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", hoverCardContainer, true);
        cardObject.cardCollider.enabled = false;
        cardObject.SetCard(new Card(cardType), true);
        cardObject.transform.localScale = Vector3.one;
        cardObject.costText.transform.SetLocalPositionX(16);
        additionalCardInfoTextMesh.text = Card.GetAdditionalText(cardType);
        // The extra info panel shows only when the card has extra text.
        additionalCardInfoTextMesh.gameObject.SetActive(Card.GetAdditionalText(cardType).Length > 0);

        if (hoveredCell != null) {
            cardObject.passiveText.text = Card.GetPassiveText(cardType, hoveredCell);
            cardObject.mainText.text = Card.GetMiddleText(cardType, hoveredCell);
            cardObject.UpdateDisplay(hoveredCell);
        }
        return cardObject;
    }

    public void SetupHoverCard() {
        additionalCardInfoTextMesh.text = string.Empty;
        additionalCardInfoTextMesh.gameObject.SetActive(false);
        hoverCardParent.gameObject.SetActive(true);
    }

    void ToggleTutorialQuitPopup() {
        tutorialQuitPopup.gameObject.SetActive(!tutorialQuitPopup.activeSelf);
    }

    public void ShowEndTurnButton() {
        endTurnButtonUp.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Oxygen needed per exposed colonist: 1, or 2 in hardcore mode. EndTurn uses it for the oxygen
    /// charge.
    /// </summary>
    public static int GetColonistOxygenAmount() {
        return !Game.hardcoreMode ? 1 : 2;
    }
}
