/*
 * Drives a new game through board taps, card presses and popup buttons, and checks the input
 * state, resources, colonist counts and card types after each step. xUnit builds a fresh instance
 * for each test, so the constructor starts a new game and dismisses the popups every time. Dispose
 * fails the test whenever Host.exceptions is not empty at its end, so an error thrown during the
 * test fails it even when every assertion passed. Several values are asserted as one tuple, so a
 * mismatch prints all of them together.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = CardType;
using static InputState;

// The board's taps (a new game: colony ship at 4,2 with one colonist, Novalis at 3,2, H5 O2 M1, no cards).
public class BoardTapTests : GameTest, System.IDisposable
{
    /// <summary>
    /// Hydrogen, oxygen and metal joined by spaces: the starting H5 O2 M1 reads "5 2 1".
    /// </summary>
    static string Res => string.Join(" ", P.hydrogen, P.oxygen, P.metal);

    public BoardTapTests()
    {
        StartGame();
        DismissAllPopups();
    }

    public void Dispose() => Assert.Empty(Host.exceptions);

    [Fact]
    public void SelectMoveExplore()
    {
        // An open popup swallows the board tap, so the state stays Playing.
        Pm.ShowPopupOneButton("busy");
        Tap(C);
        Assert.Equal(Playing, G.inputState);
        DismissAllPopups();
        // With nothing selected, tapping Home only shows its Novalis card in the hover container.
        Tap(Home);
        Assert.Equal(("Novalis", Playing), (G.hoverCardContainer.GetComponentInChildren<CardObject>().titleText.text, G.inputState));
        Tap(C);
        Assert.Equal((UnitSelected, C), (G.inputState, B.selectedActor.cell));
        Lit(Home);
        Tap(Home);
        // The move to Home costs one hydrogen (5 2 1 becomes 4 2 1). The colonist arrives ready,
        // and the state stays UnitSelected.
        Assert.Equal((UnitSelected, "4 2 1", 1, 0, true), (G.inputState, Res, Home.NumColonists(), C.NumColonists(), Home.colonists[0].ready));
        // Home is at 3,2, so these are its three neighbours other than C at 4,2.
        Lit(B.GetCell(3, 1), B.GetCell(2, 2), B.GetCell(3, 3));
        Assert.Same(Home.transform, Home.colonists[0].transform.parent);
        Assert.Equal(("", Card.AddIcons("1{P} (1 ready)")), (C.cardObject.placementText.text, Home.cardObject.placementText.text));
        RectCell rock = B.GetCell(2, 2);
        T faceDown = rock.faceDownCardType;
        // Tapping the face-down rock with the colonist selected turns up its hidden card type and
        // ends the selection.
        Tap(rock);
        Assert.Equal((faceDown, Playing), (rock.GetCardType(), G.inputState));
        Tap(Home); Tap(C); Tap(C);
        Assert.Equal((T.None, Playing), (B.GetCell(5, 2).GetCardType(), G.inputState));   // a tap away leaves the sectors to explore
        Tap(C); Tap(B.GetCell(0, 0));
        Assert.Equal((Playing, 1, 3), (G.inputState, C.NumColonists(), P.hydrogen));   // no move to a sector that is not marked

        // sectors under a military block greater than the board's military are not marked
        Put(6, 2, T.OpenSpace, 1);
        RectCell edge = Put(7, 2, T.OpenSpace);
        Tap(B.GetCell(6, 2)); Tap(edge);
        Assert.Equal((Playing, 1), (G.inputState, edge.NumColonists()));
        Lit(edge, C);
    }

    [Fact]
    public void ActivateSettleOrChoose()
    {
        Activate(C);
        Assert.Equal((Playing, true), (G.inputState, C.colonists[0].ready));   // the colony ship has nothing to do
        Home.SpawnColonists(2);
        Activate(Home);
        Assert.Equal((T.Novalis, true), (Home.GetCardType(), Home.colonists[0].ready));   // 2 metal needed
        P.GainResource(ResourceType.Metal, 1);
        Activate(Home);
        // Gaining one metal gives 5 2 2, and the upgrade to Novalis2 spends both metal, giving 5 2
        // 0. It also exhausts the colonist and records Home as the last activated cell.
        Assert.Equal((T.Novalis2, "5 2 0", Home, false), (Home.GetCardType(), Res, Card.lastActivatedCell, Home.colonists[0].ready));
        Tap(Home);
        Lit(C, Home);   // marked for settling
        Tap(Home);
        // Each settled colonist adds one point toward the 8 shown in the score text.
        Assert.Equal((1, 1, "1/8", Playing), (Home.numSettled, Home.NumColonists(), G.playerScoreText.text, G.inputState));

        RectCell mine = Put(5, 2, T.MiningColony, 3);
        Activate(mine);
        Assert.True(OnScreen("Use ability or settle?"));
        TapPopup("ButtonOneClicked");
        // Choosing the ability raises metal from 0 to 2 and uses one of the mine's three ready
        // units, leaving 2.
        Assert.Equal(("5 2 2", 2, Playing), (Res, mine.NumReadyUnits(), G.inputState));
        Activate(mine);
        Tap(C);
        Assert.Equal((false, Playing, 2), (Pm.IsShowingPopup(), G.inputState, mine.NumReadyUnits()));   // a tap on the board dismisses the question
        Activate(mine);
        TapPopup("ButtonTwoClicked");
        // Choosing to settle instead moves one colonist into numSettled and raises the score to
        // 2/8.
        Assert.Equal((1, 2, "2/8"), (mine.numSettled, mine.NumColonists(), G.playerScoreText.text));

        // a colonist-spawning choice lands on the activated sector; a full sector spawns no more
        RectCell lab = Put(6, 2, T.OrbitalLab, 1);
        Activate(lab);
        TapPopup("ButtonOneClicked");
        Assert.Equal(2, lab.NumColonists());
        RectCell minos = Put(2, 2, T.Minos, 3);
        Activate(minos);
        // Minos keeps 3 colonists and all 3 stay ready, so the activation spent nothing.
        Assert.Equal((3, 3), (minos.NumColonists(), minos.NumReadyUnits()));
    }

    [Fact]
    public void PlayBuildDiscardUndo()
    {
        RectCell rock = Put(5, 2, T.RockWorld);
        CM.DrawCard(T.Metropolis);
        CM.DrawCard(T.MilitarySettlement);
        Pm.ShowPopupOneButton("busy");
        // The press lasts a full second, which the later short presses of 0.3 are contrasted with.
        TapCard(1, 1f);
        Assert.Equal((Playing, 2), (G.inputState, CM.hand.Count));   // a popup holds the hand too
        DismissAllPopups();
        Tap(C);
        TapCard(1, 1f);
        Assert.Equal((UnitSelected, 2), (G.inputState, CM.hand.Count));   // not with a colonist selected
        Host.Tap("undoButton", null);
        Assert.Equal(Playing, G.inputState);
        Assert.Null(B.selectedActor);
        P.SpendResource(ResourceType.Oxygen, 2);
        TapCard(1);
        Assert.Equal(Playing, G.inputState);   // 1 oxygen short
        P.GainResource(ResourceType.Oxygen, 2);
        TapCard(1);
        Assert.Equal((CastingCard, T.MilitarySettlement), (G.inputState, CM.castingCardType));
        Lit(rock);
        TapCard(0);
        // A second card tapped while casting only brings up a reminder: Metropolis needs 3 metal
        // and 1 is held, so casting goes on.
        Assert.Equal((CastingCard, "Not enough resources! Metropolis costs " + Card.AddIcons("3{M}")), (G.inputState, G.currentReminderText.text.text));
        Host.Tap("undoButton", null);
        Assert.Equal((Playing, 2, T.None), (G.inputState, CM.hand.Count, CM.castingCardType));
        for (int i = 0; i < 2; i++)
        {
            TapCard(1, 0.3f);   // short presses are taps, not a hold
            Host.Tap("undoButton", null);
        }
        // Tapping C, which is not marked, while casting ends it with the rock unbuilt and the card
        // still in hand.
        TapCard(1);
        Tap(C);
        Assert.Equal((Playing, T.RockWorld, 2), (G.inputState, rock.GetCardType(), CM.hand.Count));
        TapCard(1);
        Tap(rock);
        // The card stacks on the rock, which remembers RockWorld under it. One oxygen and one
        // metal are paid (5 2 1 becomes 5 1 0), and the military total becomes 2.
        Assert.Equal((T.MilitarySettlement, T.RockWorld, 2, "5 1 0", "2", Playing), (rock.GetCardType(), rock.previousCardType, rock.stackSize, Res, G.militaryTotalText.text, G.inputState));
        Assert.Equal(new[] { T.Metropolis }, CM.hand);
        Assert.Equal(new[] { T.Metropolis }, CM.handCardObjects.Select(x => x.card.type));
        // The one card left in the hand slides to x = 0.
        Assert.Equal((1, 0f), (G.handTransform.childCount, CM.handCardObjects[0].transform.localPosition.x));

        P.GainResource(ResourceType.Metal, 3);
        ResourceType under = CM.handCardObjects[0].discardResourceType;
        int before = P.NumResource(under);
        // A long press on the last card discards it onto the pile and pays out one of its discard
        // resource type, whichever that is.
        TapCard(0, 1f);
        Assert.Equal((0, T.Metropolis, before + 1, Playing), (CM.hand.Count, CM.discard.Last(), P.NumResource(under), G.inputState));
    }

    [Fact]
    public void SuffocateUntilTheOxygenIsPaid()
    {
        C.SpawnColonists(1, false);
        Home.SpawnColonists(2, false);
        C.colonists[0].SetReady(false);
        Tap(C);
        Assert.Equal(Playing, G.inputState);   // no ready colonist to select
        G.gameObject.SendMessage("EndTurnButtonClicked");
        Host.Frame();
        // Four colonists (two on C and two on Home) against 2 oxygen leave the player at -2 and in
        // the Suffocating state.
        Assert.Equal((Suffocating, -2), (G.inputState, P.oxygen));
        // Tapping an empty sector while suffocating changes nothing; the tap on C then removes one
        // colonist and repays one oxygen.
        Tap(B.GetCell(5, 2));
        Tap(C);
        Assert.Equal((Suffocating, -1, 1), (G.inputState, P.oxygen, C.NumColonists()));
        Assert.Single(C.GetComponentsInChildren<Actor>());
        Assert.Equal(Card.AddIcons("1{P} (0 ready)"), C.cardObject.placementText.text);
        Lit(C, Home);
        Tap(Home);
        // Removing one of Home's colonists brings oxygen to 0, which ends the suffocation and
        // hands play to the enemy turn.
        Assert.Equal((EnemyTurn, 0, 2), (G.inputState, P.oxygen, B.NumExposedColonists()));
        Tap(C);
        Host.Run(4.5f);
        // Running 4.5 seconds of frames finishes the enemy turn and starts round 2.
        Assert.Equal((2, Playing, 3), (G.currentRound, G.inputState, B.NumExposedColonists()));
    }

    [Fact]
    public void ChooseASectorForTheCard()
    {
        RectCell gas = Put(5, 1, T.GasWorld), rock = Put(5, 3, T.RockWorld), water = Put(6, 3, T.WaterWorld), space = Put(6, 1, T.OpenSpace);
        RectCell jungle = Put(4, 1, T.JungleWorld);
        RectCell yang = Put(2, 2, T.YangTi, 1), mine = Put(0, 3, T.MiningColony), metropolis = Put(1, 3, T.Metropolis);
        RectCell stim = Put(0, 2, T.StimTrialDepot, 1);
        Activate(stim);
        Assert.Equal((1, Playing), (stim.numSettled, G.inputState));   // no exhausted colonist to refresh: play goes on
        Activate(yang);
        Assert.Equal(ChooseCellForCard, G.inputState);
        Lit(gas, rock, water, space);
        Tap(gas);
        // Each later choice shows a different card landing, so the tests check the resulting card
        // type, not the tapped one.
        Assert.Equal((T.RockWorld, Playing), (gas.GetCardType(), G.inputState));
        yang.SpawnColonists(1);
        Activate(yang);
        Tap(space);
        Assert.Equal(T.GasWorld, space.GetCardType());
        yang.SpawnColonists(1);
        Activate(yang);
        Tap(C);
        Assert.Equal((T.ColonyShip, ChooseCellForCard), (C.GetCardType(), G.inputState));   // not a world: the choice waits
        Tap(gas);
        Assert.Equal((T.WaterWorld, Playing), (gas.GetCardType(), G.inputState));

        P.SpendResource(ResourceType.Metal, 1);
        RectCell origin = Put(6, 2, T.Origin, 1);
        Activate(origin);
        Lit(gas, rock, water, space, jungle);
        Tap(space);
        // An Origin aimed at open space leaves that sector as it was, gives 10 hydrogen (5 to 15)
        // and settles its colonist.
        Assert.Equal((T.OpenSpace, "15 2 0", 1), (space.GetCardType(), Res, origin.numSettled));
        // Each new Origin in column 7 is aimed at a different world. The jungle gives 8 oxygen (2
        // to 10), the water world 3 cards, and the rock world 5 metal.
        foreach ((RectCell world, int y, string gain) in new[] { (jungle, 1, "15 10 0 0"), (water, 2, "15 10 0 3"), (rock, 3, "15 10 5 3") })
        {
            Activate(Put(7, y, T.Origin, 1));
            Tap(world);
            Assert.Equal(gain, Res + " " + CM.hand.Count);
        }

        RectCell factory = Put(1, 2, T.HabitatFactory, 1), pods = Put(4, 3, T.BubblePods, 2);
        Activate(factory);
        Lit(mine, pods, origin, stim, B.GetCell(7, 1), B.GetCell(7, 2), B.GetCell(7, 3));
        Tap(pods);
        // Choosing the pods adds a house, giving 3, and spends 2 metal (5 to 3).
        Assert.Equal((3, "15 10 3"), (pods.GetNumHouses(), Res));
        pods.colonists.ForEach(x => x.SetReady(false));
        Activate(Put(8, 4, T.StimTrialDepot, 1));
        Lit(yang, factory, pods);
        Tap(pods);
        // The second depot, unlike the first, finds exhausted colonists and makes both of the
        // pods' colonists ready.
        Assert.Equal(2, pods.NumReadyUnits());
        RectCell unexplored = B.GetCell(8, 2);
        Put(8, 0, T.Reptilius);
        int oxygen = P.oxygen;
        Activate(Put(0, 1, T.ArazoaArchives, 1));
        // Every sector still without a card type is expected to be marked.
        Lit(B.AllCells().Where(c => c.GetCardType() == T.None).ToArray());
        Tap(unexplored);
        Assert.Equal((unexplored.faceDownCardType, Playing, oxygen + 1), (unexplored.GetCardType(), G.inputState, P.oxygen));   // explored: Reptilius gives 1 oxygen
    }

    [Fact]
    public void SettlePassivesOfOtherSectors()
    {
        RectCell metropolis = Put(5, 2, T.Metropolis, 1), nursery = Put(6, 1, T.HydrogenNusery), far = Put(0, 0, T.HydrogenNusery);
        Put(6, 2, T.GalacticLibrary); Put(0, 1, T.GalacticLibrary); Put(5, 1, T.Kuldar); Put(5, 3, T.NomadicTribe); Put(0, 2, T.NomadicTribe);
        Cost scavenge = Card.GetCurrentScavenge();
        Activate(metropolis);
        Assert.Equal((1, Playing), (metropolis.numSettled, G.inputState));
        // The 5 hydrogen, 2 oxygen and 1 metal held before, plus 2 hydrogen and 1 oxygen from the
        // other sectors, plus the scavenge roll.
        Assert.Equal(string.Join(" ", 5 + 2 + scavenge.Get(ResourceType.Hydrogen), 2 + 1 + scavenge.Get(ResourceType.Oxygen), 1 + scavenge.Get(ResourceType.Metal)), Res);
        int hand = 1 + scavenge.Get(ResourceType.Card);
        // The nursery beside it and the far one each gain one colonist, and the nearby one is not
        // ready.
        Assert.Equal((hand, 1, 0, 1), (CM.hand.Count, nursery.NumColonists(), nursery.NumReadyUnits(), far.NumColonists()));
        Assert.NotSame(scavenge, Card.GetCurrentScavenge());   // rerolled
        scavenge = Card.GetCurrentScavenge();
        Activate(Put(1, 4, T.Metropolis, 1));   // no Library beside it: no card but the scavenge's
        Assert.Equal((hand + scavenge.Get(ResourceType.Card), 2), (CM.hand.Count, nursery.NumColonists()));
    }

    [Fact]
    public void FormicaryGainsAColonistForEachCardBuilt()
    {
        RectCell formicary = Put(5, 1, T.Formicary), rock = Put(5, 2, T.RockWorld);
        CM.DrawCard(T.MilitarySettlement);
        TapCard(0);
        Tap(rock);
        // Building one card gives the Formicary one colonist, and it comes ready.
        Assert.Equal((T.MilitarySettlement, 1, 1), (rock.GetCardType(), formicary.NumColonists(), formicary.NumReadyUnits()));
    }

    [Fact]
    public void SettlingTheLastColonistWinsAndRanksUp()
    {
        SaveManager.SetInt("RankWins_Ranked_Human", 1);   // one win at this rank already
        Put(5, 2, T.Metropolis).numSettled = 5;
        Home.SetCardType(T.Novalis2);
        Home.numSettled = 1;
        Home.SpawnColonists(1);
        Activate(Home);
        Host.Frame();
        // 5 settled on the Metropolis, 1 already on Home and the one just settled make 7 of 8,
        // which is not yet a win.
        Assert.Equal(("7/8", false), (G.playerScoreText.text, G.IsGameOver()));
        Tap(C); Tap(Home); Tap(Home);
        Activate(Home);
        Host.Frame();
        // Settling the next colonist reaches 8/8 and ends the game.
        Assert.Equal(("8/8", true), (G.playerScoreText.text, G.IsGameOver()));
        Assert.True(OnScreen("Game Over!"));
        Assert.Equal("fanfare_full", Singleton<SoundManager>.Instance.lastSound);
        TapPopup("ButtonOneClicked");
        // With one win already stored, this win raises the human ranked rank to 2 and opens the
        // unlock screen.
        Assert.Equal((2, true, true), (RankManager.GetRank(GameMode.Ranked, RaceType.Human), Singleton<RankManager>.Instance.rankedUp, G.unlockScreen.gameObject.activeSelf));
        Assert.Contains(QuestType.WinHuman, UnlockManager.questConditionsMet);
    }
}
