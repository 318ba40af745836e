/*
 * Checks the popup queue: one current popup at a time, queued popups shown in order as each
 * closes, and each button running only its own callback. It also covers the fade sprite, which
 * popup may be dismissed, when popups block board input, and the goal, quest, card choice and
 * rules page popups. Popups reads the PopupManager singleton. Tests take mCurrentPopup, click its
 * buttons with SimulateClick and run a frame after each click so the next queued popup can appear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    static PopupManager Popups => Singleton<PopupManager>.Instance;

    [Fact]
    public void GamePopupsShowOneAtATimeAndOkayShowsTheNext()
    {
        StartGame();
        // A new game opens with the rank tip while the pinch tip waits in the queue behind it.
        PopupOneButton rankTip = Assert.IsType<PopupOneButton>(Popups.mCurrentPopup);
        Assert.True(OnScreen("Rank 1: Settle 8"));
        Assert.False(OnScreen("TIP: You can pinch"));
        // The rank bar shows with the tip and hides when the tip closes.
        Assert.True(Singleton<RankManager>.Instance.rankBarObject.activeSelf);
        rankTip.button.SimulateClick();
        Host.Frame();
        Assert.Equal("ClickHigh", Singleton<SoundManager>.Instance.lastSound);
        Assert.False(Singleton<RankManager>.Instance.rankBarObject.activeSelf);
        Assert.False(OnScreen("Rank 1: Settle"));
        Assert.True(OnScreen("Welcome to Rank 1!"));
        Assert.True(OnScreen("TIP: You can pinch"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void QueueKeepsOrderAndButtonsRunTheirOwnCallback()
    {
        StartGame();
        DismissAllPopups();
        // Oxygen is read before the ability so that its gain can be checked.
        int oxygen = Singleton<Player>.Instance.NumResource(ResourceType.Oxygen);
        string tapped = "";
        // The ability's two-button popup comes first; the three-button and one-button popups shown
        // after it are queued.
        Card.DoAbility(CardType.ScienceFacility, 1, Singleton<Board>.Instance.GetCenterCell());
        Popups.ShowPopupThreeButtons("Three?", "C", () => tapped += "c", "D", () => tapped += "d", "E", () => tapped += "e", "PopupThreeButtonsSmall");
        Popups.ShowPopupOneButton("One!", () => tapped += "f");
        Popups.ShowPopupOneButton("Cleared");
        Host.Frame();
        PopupTwoButtons two = Assert.IsType<PopupTwoButtons>(Popups.mCurrentPopup);
        Assert.Equal("PopupTwoButtonsSmall(Clone)", two.name);
        Assert.False(OnScreen("Three?"));
        // AddIcons turns the 3{O} text into the string that appears on screen.
        Assert.Contains(Card.AddIcons("3{O}"), Screen());
        two.buttonTwo.SimulateClick();
        Host.Frame();
        // The ability's second button gains 3 oxygen.
        Assert.Equal(oxygen + 3, Singleton<Player>.Instance.NumResource(ResourceType.Oxygen));
        PopupThreeButtons three = Assert.IsType<PopupThreeButtons>(Popups.mCurrentPopup);
        // The prefab name passed last selects the small three-button variant.
        Assert.Equal("PopupThreeButtonsSmall(Clone)", three.name);
        // The title and the three labels appear together and in this order in the screen text.
        Assert.Equal(new[] { "Three?", "C", "D", "E" }, Screen().SkipWhile(t => t != "Three?").Take(4));
        three.buttonThree.SimulateClick();
        Host.Frame();
        Assert.True(OnScreen("One!"));
        // ClearQueue drops the "Cleared" popup still waiting but keeps the one on screen, whose
        // callback then adds f.
        Popups.ClearQueue();
        ((PopupOneButton)Popups.mCurrentPopup).button.SimulateClick();
        Host.Frame();
        // Only buttons that were clicked ran their callbacks, each once, in click order.
        Assert.Equal("ef", tapped);
        Assert.False(Popups.IsShowingPopup());
        Assert.False(OnScreen("Cleared"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void FadeSpriteShowsNextFrameAndDismissHidesIt()
    {
        StartGame();
        DismissAllPopups();
        GameObject fade = Popups.fadeSprite.gameObject;
        Popups.ShowPopupOneButton("Game over");
        Popups.ShowFadeSprite();
        // ShowFadeSprite takes effect only after a frame, while DismissPopup hides the sprite at
        // once.
        Assert.False(fade.activeSelf);
        Host.Frame();
        Assert.True(fade.activeSelf);
        Popups.DismissPopup();
        Assert.False(fade.activeSelf);
    }

    [Fact]
    public void OnlyUseOrSettleIsDismissable()
    {
        StartGame();
        DismissAllPopups();
        Popups.ShowPopupTwoButtons("Use ability or settle?", "Use", null, "Settle", null);
        // Only the use-or-settle question counts as dismissable, and only while it is showing;
        // another two-button popup does not.
        Assert.True(Popups.DismissablePopup());
        Popups.DismissPopup();
        Assert.False(Popups.DismissablePopup());
        Host.Frame();
        Popups.ShowPopupTwoButtons("Which action would you like to take?", "One", null, "Two", null);
        Assert.False(Popups.DismissablePopup());
    }

    [Fact]
    public void PopupsAndRulesBlockTheBoardUnlessTheTutorialWaitsForAnAction()
    {
        Game game = StartGame();
        DismissAllPopups();
        // With no popup showing, the board is free.
        Assert.False(Popups.BlockBoardActions());
        Popups.ShowPopupOneButton("Tip");
        Assert.True(Popups.BlockBoardActions());
        DismissAllPopups();
        // The rules page blocks board actions too.
        game.ShowRulesPage();
        Assert.True(Popups.BlockBoardActions());

        StartGame(GameMode.Tutorial);
        Assert.IsType<PopupTutorial>(Popups.mCurrentPopup);
        Assert.True(OnScreen("Colonization Instructional Module Initialized"));
        Assert.True(((PopupTutorial)Popups.mCurrentPopup).continueButton.gameObject.activeSelf);
        Assert.True(Popups.BlockBoardActions());
        // Hiding the tutorial popup's object does not lift the block.
        Popups.mCurrentPopup.gameObject.SetActive(false);
        Assert.True(Popups.BlockBoardActions());
        Popups.mCurrentPopup.gameObject.SetActive(true);
        // With the step set to 6, the block lifts while the tutorial popup is still current.
        TutorialManager.currentTutorialStep = 6;
        Assert.False(Popups.BlockBoardActions());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ExpertGameOffersTwoGoalsAndShowsTheChosenOneThenItsRulesPage()
    {
        SaveManager.SetBool("Unlocked_HardcoreMode", true);
        Game.hardcoreMode = true;
        Game game = StartGame();
        // Up to five popups are dismissed until the goals popup comes up; Expert needs both the
        // saved unlock and the static flag.
        for (int i = 0; i < 5 && !(Popups.mCurrentPopup is PopupGoals); i++)
        {
            Popups.DismissPopup();
            Host.Frame();
        }
        PopupGoals popup = Assert.IsType<PopupGoals>(Popups.mCurrentPopup);
        // Each of the two offered goals shows a reward line.
        Assert.Equal(2, Screen().Count(t => t.Contains("\n\nReward: ")));
        popup.buttonTwo.SimulateClick();
        Host.Frame();
        Goal chosen = game.currentGoal;
        Assert.StartsWith(chosen.GetConditionText(false) + "\n\nReward: ", popup.goalTwoText.text);
        Assert.False(Popups.IsShowingPopup());
        CardObject reward = Assert.Single(game.rewardContainer.GetComponentsInChildren<CardObject>());
        // The reward shows as one card: the reward card itself, or a ResourceCard that lists the
        // resources.
        Assert.Equal(chosen.rewardType == RewardType.Card ? chosen.rewardCardType : CardType.ResourceCard, reward.card.type);
        if (chosen.rewardType == RewardType.Resources)
        {
            Assert.StartsWith("Gain:\n" + Card.AddIcons(chosen.rewardResources.ResourceString()) + "\n", reward.passiveText.text);
        }
        // After a goal is chosen, the rules page opens on its last page, and Next wraps around to
        // the first.
        Assert.True(OnScreen("4/4"));
        Host.Tap("RulesPage4(Clone)", "NextRulePage");
        Host.Frame();
        Assert.True(OnScreen("1/4"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void QuestPopupShowsTheCurrentQuest()
    {
        Host.LoadScene("mainmenu");
        MainMenu.ShowCurrentQuestPopup();
        // A fresh save starts at quest 1 of 6.
        Assert.True(OnScreen("Quest 1/6\nQuest: Win a ranked game as Human"));
        ((PopupQuests)Popups.mCurrentPopup).button.SimulateClick();
        Host.Frame();
        Assert.False(Popups.IsShowingPopup());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ChoosingOneOfTwoCardsPutsItInTheHand()
    {
        StartGame();
        DismissAllPopups();
        CardManager cards = Singleton<CardManager>.Instance;
        int hand = cards.hand.Count;
        // An FTL event offers two cards with the fade sprite behind them.
        Singleton<Player>.Instance.ShowFTLEvent(Singleton<Board>.Instance.GetCenterCell());
        PopupTwoCardChoices popup = Assert.IsType<PopupTwoCardChoices>(Popups.mCurrentPopup);
        Assert.True(OnScreen("FTL Event!"));
        Assert.True(OnScreen(Card.GetTitleText(popup.cardOne.card.type)));
        Assert.True(OnScreen(Card.GetTitleText(popup.cardTwo.card.type)));
        Assert.True(popup.cardOne.transform.localPosition.x < popup.cardTwo.transform.localPosition.x);
        Assert.True(Popups.fadeSprite.gameObject.activeSelf);
        CardType chosen = popup.cardTwo.card.type;
        popup.cardTwo.uiItem.SimulateClick();
        // 0.3 seconds lets the chosen card reach the hand.
        Host.Run(0.3f);
        Assert.Equal(hand + 1, cards.hand.Count);
        // The chosen card is added at the end of the hand.
        Assert.Equal(chosen, cards.hand.Last());
        Assert.False(Popups.IsShowingPopup());
        Assert.False(Popups.fadeSprite.gameObject.activeSelf);
        // A second event checks that the first card can be chosen in the same way.
        Singleton<Player>.Instance.ShowFTLEvent(Singleton<Board>.Instance.GetCenterCell());
        popup = (PopupTwoCardChoices)Popups.mCurrentPopup;
        chosen = popup.cardOne.card.type;
        popup.cardOne.uiItem.SimulateClick();
        Host.Run(0.3f);
        Assert.Equal(hand + 2, cards.hand.Count);
        Assert.Equal(chosen, cards.hand.Last());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RulesPagesTurnAndCloseAndHelpStopsBouncingForGood()
    {
        Game game = StartGame();
        // The help mover bounces until the rules page is first shown.
        Assert.True(game.helpPingPongMover.enabled);
        Host.Tap("Game", "ShowRulesPage");
        Assert.False(game.helpPingPongMover.enabled);
        Assert.True(OnScreen("1/3"));
        Host.Tap("RulesPage1(Clone)", "NextRulePage");
        Host.Frame();
        Assert.True(OnScreen("2/3"));
        Assert.False(OnScreen("1/3"));
        Host.Tap("RulesPage2(Clone)", "NextRulePage");
        // Next on the third page wraps around to the first.
        Host.Tap("RulesPage3(Clone)", "NextRulePage");
        Host.Frame();
        Assert.True(OnScreen("1/3"));
        Host.Tap("RulesPage1(Clone)", "CloseRules");
        Host.Frame();
        Assert.True(game.currentRulesPage == null);
        Assert.False(OnScreen("1/3"));
        // After the game scene reloads, the help mover stays stopped, so the stop outlasts the
        // scene.
        Host.LoadScene("game");
        Host.Frame();
        Assert.False(Singleton<Game>.Instance.helpPingPongMover.enabled);
        Assert.Empty(Host.exceptions);
    }
}
