using System;
using System.Linq;
using TMPro;
using UnityEngine;

// The main menu: the race to play, Play (or continue the saved game), and the screens it shows.
public class MainMenu : Singleton<MainMenu>
{
    public TextMeshPro raceTextMesh;
    // the menu's screens, inactive until shown: linked by the scene builder (a blank filled in would be an extra, active screen)
    [NonSerialized]
    public ScreenIzu screenIzu;
    [NonSerialized]
    public ScreenUnlocks screenUnlocks;
    [NonSerialized]
    public ScreenLeaderboards screenLeaderboards;

    void Start()
    {
        Game.hardcoreMode = SaveManager.GetBool("hardcoreModeEnabled", false);
        Game.currentRace = (RaceType)SaveManager.GetInt("currentRace", (int)RaceType.Human);
        // A saved race that is no longer unlocked falls back to Human.
        if (!UnlockManager.IsUnlocked(Game.currentRace))
        {
            Game.currentRace = RaceType.Human;
        }
        RaceManager.GenerateWeeklyCards();   //before a saved weekly game is taken up: a save from a past week is abandoned
        // Order matters: the save's mode is taken before DefaultToRanked looks at it, and the text
        // is written last from both.
        UseSavedGame();
        DefaultToRanked();
        UpdateRaceText();
    }

    // A saved game is continued as it was played.
    static void UseSavedGame()
    {
        if (QuickSaveManager.SaveExists())
        {
            Game.gameMode = (GameMode)SaveManager.GetInt("gameMode", (int)Game.gameMode);
            Game.currentRace = (RaceType)SaveManager.GetInt("currentQuickSaveRace", (int)Game.currentRace);
            Game.randomClicked = SaveManager.GetBool("randomClicked", false);
        }
    }

    // With no saved game, Play is a ranked game: a weekly game starts from its screen (ScreenIzu.PlayIzuMode), a
    // placement match from its button.
    static void DefaultToRanked()
    {
        if (!QuickSaveManager.SaveExists() && (Game.gameMode == GameMode.IzuMode || Game.gameMode == GameMode.PlacementMatch))
        {
            Game.gameMode = GameMode.Ranked;
        }
    }

    void UpdateRaceText()
    {
        // A weekly game shows its title instead of a race and never gets (Random).
        raceTextMesh.text = Game.gameMode == GameMode.IzuMode ? "Weekly Challenge" : RaceManager.GetRaceName(Game.currentRace);
        if (Game.randomClicked && Game.gameMode != GameMode.IzuMode)
        {
            raceTextMesh.text += " (Random)";
        }
        if (SaveManager.GetBool("practiceModeEnabled", false))
        {
            raceTextMesh.text += " (Practice)";
        }
        UpdateHardcoreColors();
    }

    // The race button: the unlocked races in order, then Random (a random unlocked race, a new one each game), then the first again.
    public void NextRace()
    {
        var races = RaceManager.GetAllRaceTypes().Where(UnlockManager.IsUnlocked).ToList();
        if (Game.randomClicked)
        {
            Game.randomClicked = false;
            Game.currentRace = races[0];
        }
        else if (Game.currentRace == races.Last())
        {
            Game.randomClicked = true;
            Game.currentRace = races.RandomElement();
        }
        else
        {
            // A race not among the unlocked ones has IndexOf -1 and so moves to the first. With A
            // and B unlocked: A, B, Random, A.
            Game.currentRace = races[races.IndexOf(Game.currentRace) + 1];
        }
        // With Random, the race drawn is the one saved.
        SaveManager.SetInt("currentRace", (int)Game.currentRace);
        UpdateRaceText();
    }

    // Expert Mode on or off, once it is unlocked.
    public void ToggleHardcore()
    {
        if (UnlockManager.IsUnlocked(UnlockType.HardcoreMode))
        {
            Game.hardcoreMode = !Game.hardcoreMode;
            SaveManager.SetBool("hardcoreModeEnabled", Game.hardcoreMode);
            UpdateHardcoreColors();
        }
    }

    // Practice Mode on or off: its games leave the rank as it is.
    public void TogglePractice()
    {
        SaveManager.SetBool("practiceModeEnabled", !SaveManager.GetBool("practiceModeEnabled", false));
        UpdateRaceText();
    }

    public void UpdateHardcoreColors()
    {
        raceTextMesh.color = Game.hardcoreMode ? Constants.takeoverGreen : Color.white;
    }

    public void LoadGame()
    {
        // A saved game's mode and race replace whatever the menu has picked since Start.
        UseSavedGame();
        Application.LoadLevel("game");
    }

    public void LoadPlacementMatch()
    {
        Game.gameMode = GameMode.PlacementMatch;
        Application.LoadLevel("game");
    }

    // Nothing else starts a tutorial game: TutorialManager takes the player through it, then a ranked game follows.
    public void LoadTutorial()
    {
        Game.gameMode = GameMode.Tutorial;
        Application.LoadLevel("game");
    }

    // Gives up the saved game; a ranked game in progress counts as a loss.
    public void Abandon()
    {
        // The abandoned game's mode and race are set first, for RankManager.Exit to judge it by;
        // DefaultToRanked runs after the save is gone.
        UseSavedGame();
        QuickSaveManager.DeleteSave();
        RankManager.gameInProgress = true;
        Singleton<RankManager>.Instance.Exit();
        DefaultToRanked();
        UpdateRaceText();
    }

    public static void ShowCurrentQuestPopup()
    {
        Singleton<PopupManager>.Instance.ShowPopupQuests(UnlockManager.CurrentQuestNumber());
    }

    public void ShowIzu()
    {
        ShowScreen(screenIzu);
    }

    public void ShowUnlocks()
    {
        ShowScreen(screenUnlocks);
    }

    public void ShowLeaderboards()
    {
        ShowScreen(screenLeaderboards);
    }

    // one screen at a time
    void ShowScreen(MainMenuScreen shown)
    {
        // All three screens must be linked; passing null hides them all.
        screenIzu.gameObject.SetActive(screenIzu == shown);
        screenUnlocks.gameObject.SetActive(screenUnlocks == shown);
        screenLeaderboards.gameObject.SetActive(screenLeaderboards == shown);
    }
}
