/*
 * Weekly challenge screen on the main menu. Enabling it applies isHardcore to Game.hardcoreMode,
 * fills the card pool and description texts from RaceManager, and rebuilds one tooltip per card.
 * PlayIzuMode stores the hardcore choice, sets IzuMode with the Human race, and starts the game
 * through MainMenu. Leaderboard names combine an optional hardcore prefix with the current week
 * string.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ScreenIzu : MainMenuScreen
{
    private static bool SUBMIT_IZU_SCORES = true;

    public TextMeshPro currentCardPool;
    public TextMeshPro weekDescText;

    public int playerGlobalRank;
    public int playerBestScore;
    public bool isHardcore;
    public List<LeaderboardEntry> leaderboardList = new List<LeaderboardEntry>();

    protected override void OnEnable()
    {
        base.OnEnable();
        Game.hardcoreMode = isHardcore;

        currentCardPool.text = RaceManager.GetWeeklyCardScreen();
        weekDescText.text = RaceManager.GetWeeklyDescText();
        SetupTooltips();
    }

    /// <summary>
    /// Destroys the old tooltips, then stacks new ones at x -15, every 4 units down from y -1.4,
    /// with one blank slot before the homeworld and one after it. With two player cards, those sit
    /// at -1.4 and -5.4, the homeworld at -13.4 and the first goal card at -21.4.
    /// </summary>
    private void SetupTooltips()
    {
        foreach (Transform t in currentCardPool.transform)
        {
            t.gameObject.DestroySelf();
        }
        float yPos = -1.4f;
        foreach (CardType c in RaceManager.GetWeeklyPlayerCards())
        {
            TooltipShower tooltipShower = Helpers.CreateInstance<TooltipShower>("CardTooltip", currentCardPool.transform, true);
            tooltipShower.cardType = c;
            tooltipShower.transform.SetLocalPositionY(yPos);
            tooltipShower.transform.SetLocalPositionX(-15f);
            yPos -= 4f;
        }
        yPos -= 4f;
        TooltipShower homeworldTooltipShower = Helpers.CreateInstance<TooltipShower>("CardTooltip", currentCardPool.transform, true);
        homeworldTooltipShower.cardType = RaceManager.GetWeeklyHomeworld();
        homeworldTooltipShower.transform.SetLocalPositionY(yPos);
        homeworldTooltipShower.transform.SetLocalPositionX(-15f);
        yPos -= 4f;
        yPos -= 4f;
        foreach (CardType c in RaceManager.GetWeeklyGoalCards())
        {
            TooltipShower tooltipShower = Helpers.CreateInstance<TooltipShower>("CardTooltip", currentCardPool.transform, true);
            tooltipShower.cardType = c;
            tooltipShower.transform.SetLocalPositionY(yPos);
            tooltipShower.transform.SetLocalPositionX(-15f);
            yPos -= 4f;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void PlayIzuMode()
    {
        Game.hardcoreMode = isHardcore;
        // Persists the hardcore choice under hardcoreModeEnabled before the menu colours are
        // refreshed.
        SaveManager.SetBool("hardcoreModeEnabled", isHardcore);
        Singleton<MainMenu>.Instance.UpdateHardcoreColors();
        HandleBackClicked();
        Game.gameMode = GameMode.IzuMode;
        Game.currentRace = RaceType.Human;
        Singleton<MainMenu>.Instance.raceTextMesh.text = "Weekly Challenge";
        Singleton<MainMenu>.Instance.LoadGame();
    }

    public static string GetLeaderboardName()
    {
        // Uses whatever hardcore state Game currently holds, which OnEnable and PlayIzuMode set
        // from isHardcore.
        return GetLeaderboardName(Game.hardcoreMode);
    }

    public static string GetLeaderboardName(bool hardcore)
    {
        // Hardcore_ is prefixed only in hardcore mode, so each week yields different names for the
        // two modes.
        string prefix = hardcore ? "Hardcore_" : string.Empty;
        return prefix + "IzuMode" + RaceManager.GetWeekString();
    }
}
