/*
 * Checks card behaviour on a live board. The base constructor first resets the Host and restores
 * the game's statics, and this class's constructor then starts a game and clears its opening
 * popups. Each test places cards with Put and drives them through the same UI items a player taps.
 * It then compares resources, hand, board and card text. Res packs four figures into one string so
 * a single Assert.Equal checks them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = CardType;

// A new game: colony ship at 4,2, Novalis at 3,2, H5 O2 M1, no cards.
public class CardTests : GameTest, IDisposable
{
    /// <summary>
    /// Hydrogen, oxygen, metal and hand size, joined by spaces; for example "7 3 1 1" is 7
    /// hydrogen, 3 oxygen, 1 metal and one card in hand.
    /// </summary>
    static string Res => string.Join(" ", P.hydrogen, P.oxygen, P.metal, CM.hand.Count);
    /// <summary>
    /// Expected text goes through the same AddIcons conversion the card faces use, so assertions
    /// compare icon-substituted strings rather than raw {M} or {P} tokens.
    /// </summary>
    static string I(string s) => Card.AddIcons(s);

    /// <summary>
    /// Runs after the GameTest constructor, so every test begins from restored statics and a
    /// freshly started game with no popup showing.
    /// </summary>
    public CardTests()
    {
        StartGame();
        DismissAllPopups();
    }

    /// <summary>
    /// xUnit calls this after each test, which fails if the Host logged any exception while the
    /// test ran, even when every assertion passed.
    /// </summary>
    public void Dispose() => Assert.Empty(Host.exceptions);

    /// <summary>
    /// Simulates level-ups from level 2 upward and stops at the first level whose unlock makes the
    /// type available.
    /// </summary>
    static void Showcase(T type)
    {
        for (int level = 2; !UnlockManager.IsUnlocked(type); level++) UnlockManager.UnlockTriggeredByLevelUp(level);
    }

    [Fact]
    public void CardFace()
    {
        // The refinery's neighbours decide its face. The hand copy shows the general rule marked
        // with an asterisk, while the hover over this placed sector shows the computed amount of
        // 2.
        RectCell cell = Put(5, 2, T.AsteroidRefinery);
        Put(6, 2, T.OpenSpace);
        Put(5, 1, T.RockWorld);
        CM.DrawCard(T.AsteroidRefinery);
        var hand = CM.handCardObjects[0];
        Assert.Equal(("Asteroid Refinery", 17, 30, 20, I("{M}"), "- Any World -", "power-generator"), (hand.titleText.text, hand.titleText.fontSize,
            hand.mainText.fontSize, hand.passiveText.fontSize, hand.costText.text, hand.placementText.text, hand.planetSprite.sprite.name));
        Assert.Equal((I("{P} : *{M}"), I("2 {A}\n*1 Per Adjacent Non-Planet Sector")), (hand.mainText.text, hand.passiveText.text));
        // Both colours are compared through HexToColor, so any change to the card palette must be
        // mirrored here.
        Assert.Equal((Helpers.HexToColor("64288764"), Helpers.HexToColor("3A055964")), (hand.background.color, hand.titleBackground.color));
        var hover = G.ShowHoveredCard(T.AsteroidRefinery, cell);
        Assert.Equal((I("{P} : 2 {M}"), I("2 {A}")), (hover.mainText.text, hover.passiveText.text));
        // With no cell given, the additional info ends with the current scavenge string in
        // parentheses.
        G.ShowHoveredCard(T.Tarova, null);
        Assert.EndsWith(I("(" + Card.ScavengeString() + ")"), G.additionalCardInfoTextMesh.text);
    }

    [Fact]
    public void FaceCountsFollowTheBoard()
    {
        Put(5, 1, T.MiningColony);
        Put(6, 2, T.YinShrine);
        Put(5, 3, T.JungleWorld);
        RectCell tao = Put(6, 1, T.TaoShrine), ji = Put(6, 3, T.JiShrine);
        // The collector's own card object is read directly rather than through a hover, so its
        // placed face must already reflect the neighbouring cards.
        var matter = Put(5, 2, T.MatterCollector).cardObject;
        Assert.StartsWith(I("{P} : 2 {O}"), G.ShowHoveredCard(T.JiShrine, ji).mainText.text);
        Assert.EndsWith(I("Prod 3{H}"), G.ShowHoveredCard(T.TaoShrine, tao).passiveText.text);
        Assert.Equal((I("{P} : 1 {H}"), I("Prod: 1{M}")), (matter.mainText.text, matter.passiveText.text));
    }

    [Fact]
    public void DecksDealUnlockedShowcaseFirst()
    {
        // Resets the started game so the showcase unlock is in place before the next StartGame
        // builds the deck.
        Host.Reset();
        Showcase(T.StripMine);
        StartGame();
        Assert.Equal(T.StripMine, CM.playerDeck[0]);
        // Eighty draws are compared as a set with every unlocked player card except Artificial
        // World, so each such card must appear at least once in that span.
        var dealt = Enumerable.Range(0, 80).Select(i => Card.GetNextPlayerCard()).ToList();
        Assert.Equal(Card.GetAllPlayerCards(true).Where(x => x != T.ArtificialWorld).ToHashSet(), dealt.ToHashSet());
        Assert.DoesNotContain(T.InfestedColony, dealt);
        Assert.DoesNotContain(T.MirrorAnomaly, Card.GetAllPlayerCards(false));
    }

    [Fact]
    public void AbilityByColonistCount()
    {
        // With one colonist, the first activation changes only the hand, from "5 2 1 0" to "5 2 1
        // 1". After two more colonists spawn, the next activation adds 2 hydrogen and 1 oxygen.
        RectCell water = Put(5, 2, T.WaterWorld, 1);
        Activate(water);
        Assert.Equal("5 2 1 1", Res);
        water.SpawnColonists(2);
        Activate(water);
        Assert.Equal("7 3 1 1", Res);
    }

    [Fact]
    public void PlayHighlightsBuildableSectors()
    {
        RectCell rock = Put(5, 1, T.RockWorld), vista = Put(6, 2, T.ShiftingVista), water = Put(2, 2, T.WaterWorld);
        RectCell space = Put(5, 2, T.OpenSpace), mine = Put(6, 1, T.MiningColony);
        Put(5, 3, T.GasWorld);
        mine.stackSize = 3;
        P.GainResource(ResourceType.Metal, 1);   // Cloud City costs 1 hydrogen and 2 metal
        // Hand index i follows draw order: 0 is Military Settlement, 1 is Orbital Lab, 2 is Cloud
        // City.
        foreach (T type in new[] { T.MilitarySettlement, T.OrbitalLab, T.CloudCity }) CM.DrawCard(type);
        for (int i = 0; i < 3; i++)
        {
            TapCard(i);
            Assert.Equal((InputState.CastingCard, true), (G.inputState, CM.canRewindCard));
            // Each card lights a different set of sectors, and the Shifting Vista is lit for all
            // three.
            Lit(i == 1 ? new[] { space, vista } : i == 2 ? new[] { mine, vista } : new[] { rock, water, vista, mine });
        }
    }

    [Fact]
    public void UpgradesAndRuins()
    {
        RectCell home = Put(3, 2, T.Novalis, 1), carthagos = Put(5, 2, T.Carthagos, 1), ruins = Put(6, 2, T.AlienRuins, 1);
        // Metal goes from 1 to 4 before the upgrades; after them, Res expects 7 hydrogen, 6 oxygen
        // and 4 metal.
        P.GainResource(ResourceType.Metal, 3);
        Activate(home);
        Assert.Equal((T.Novalis2, 3, I("0/3{D}  1{P} (0 ready)")), (home.GetCardType(), home.GetNumHouses(), home.cardObject.placementText.text));
        Activate(carthagos);
        Activate(ruins);
        ruins.SpawnColonists(1);
        // The second activation of the ruins, with a newly spawned colonist, leaves the sector as
        // Open Space.
        Activate(ruins);
        Assert.Equal(("7 6 4 1", T.Carthagos2, "3", T.OpenSpace), (Res, carthagos.GetCardType(), G.militaryTotalText.text, ruins.GetCardType()));
    }

    [Fact]
    public void ComesIntoPlay()
    {
        RectCell terraform = Put(5, 2, T.RockWorld), space = Put(6, 2, T.OpenSpace), mirror = Put(5, 3, T.RockWorld), jungle = Put(5, 1, T.JungleWorld);
        // Draws the card to hand slot 0, taps it, then taps the target sector, as a player would
        // build it.
        void Build(T type, RectCell cell) { CM.DrawCard(type); TapCard(0); Tap(cell); }
        Build(T.TerraformWorld, terraform);
        // Answering the Terraform World popup with its second button turns the rock world into a
        // Water World.
        TapPopup("ButtonTwoClicked");
        Build(T.TempleOfDiscovery, jungle);
        Assert.Equal("Water World|Unexplored", terraform.cardObject.titleText.text + "|" + space.cardObject.titleText.text);
        // The neighbouring open space now shows as Unexplored but keeps a face-down card type.
        Assert.NotEqual(T.None, space.faceDownCardType);
        Build(T.MirrorAnomaly, mirror);
        Assert.True(OnScreen("Rock World"));
        TapPopup("ButtonTwoClicked");
        // After the Mirror Anomaly's second option, hydrogen is 6, metal is 3 and no card option
        // is pending.
        Assert.Equal((6, 3, T.None), (P.hydrogen, P.metal, Card.choosingCardOption));
        RectCell blocked = Put(8, 2, T.JungleWorld);
        Build(T.MirrorAnomaly, blocked);
        TapPopup("ButtonOneClicked");
        Assert.Equal(1, blocked.NumColonists());   // a {P} copied by the mirror lands on it
    }

    [Fact]
    public void SettleAbilities()
    {
        // Utopia Colony is activated twice before Star Cantina triggers the FTL Event two-card
        // choice.
        RectCell cell = Put(5, 2, T.UtopiaColony, 2);
        Activate(cell);
        Activate(cell);
        Activate(Put(6, 2, T.StarCantina, 1));
        Assert.True(OnScreen("FTL Event!"));
        var choice = (PopupTwoCardChoices)Singleton<PopupManager>.Instance.mCurrentPopup;
        choice.cardTwo.uiItem.SimulateClick();
        Host.Frame();
        // Clicking the second card puts it at hand index 0 and closes the popup.
        Assert.Equal(("7 4 3 1", choice.cardTwo.card.type, false), (Res, CM.hand[0], Singleton<PopupManager>.Instance.IsShowingPopup()));
    }

    [Fact]
    public void ProductionColonistLimit()
    {
        RectCell home = B.GetCell(3, 2);
        // The home sector starts empty; one production adds a colonist and a card.
        home.DoProductionAbility();
        Assert.Equal((1, 1), (home.NumColonists(), CM.hand.Count));
        home.SpawnColonists(2);
        // At three colonists, production still draws a card but adds no colonist, and a reminder
        // names the limit.
        home.DoProductionAbility();
        Assert.Equal((3, 2), (home.NumColonists(), CM.hand.Count));
        Assert.Equal("Novalis - Maximum 3 Colonists!", G.currentReminderText.text.text);
    }

    [Fact]
    public void ScavengeRerollAndTribunal()
    {
        RectCell cell = Put(5, 2, T.CarefulScrapbots, 1);
        // The scavenge values are read before any activation. The expected totals add twice each
        // value, once for Careful Scrapbots and once for Tarova.
        var s = Card.GetCurrentScavenge().values;
        Activate(cell);
        Activate(Put(5, 1, T.Tarova, 1));
        Assert.Equal(string.Join(" ", 5 + 2 * s[0], 2 + 2 * s[1], 1 + 2 * s[2], 2 * s[3]), Res);
        Put(6, 2, T.DiligenceTribunal).numSettled = 1;
        // Expected oxygen is the current amount plus the current scavenge's oxygen plus one more.
        int oxygen = P.oxygen + Card.GetCurrentScavenge().Get(ResourceType.Oxygen) + 1;
        Activate(Put(5, 1, T.Tarova, 1));
        Tap(C); Tap(cell); Tap(B.GetCell(5, 3));   // a move, then exploring with Tarova on the board rerolls
        // Besides the oxygen check, seven scavenges are expected in the list.
        Assert.Equal((oxygen, 7), (P.oxygen, Card.scavengesList.Count));
    }

    [Fact]
    public void AbilitiesSettlingAndExploring()
    {
        var log = new List<string>();
        // Rebuilds sector 5,2 with the card and n colonists, then runs act or an activation. It
        // logs Res followed by digits for colonists, bonus military and bonus habitats, plus "?"
        // if a popup is open. For example, "5 2 2 1 100" means one colonist and no bonuses. It
        // then dismisses popups so the next call starts clear.
        void Do(T type, int n, Action<RectCell> act = null)
        {
            B.GetCell(5, 2).Clear();
            RectCell c = Put(5, 2, type, n);
            (act ?? Activate)(c);
            log.Add($"{Res} {c.NumColonists()}{c.bonusMilitary}{c.bonusHabitats}{(Singleton<PopupManager>.Instance.IsShowingPopup() ? "?" : "")}");
            DismissAllPopups();
        }
        // Each card is logged twice, with one and then two colonists, so the first twenty log
        // entries come in pairs.
        foreach (T t in new[] { T.WatchfulHermit, T.FuelDepot, T.OrbitalLab, T.ProcessingFacility, T.Sirius, T.GenesisVats, T.WarriorCommune, T.JungleWorld, T.DesertedHabitats, T.AlienCloningCenter })
        {
            Do(t, 1);
            Do(t, 2);
        }
        Do(T.Sirius, 3);
        Do(T.JungleWorld, 1, c => { c.militaryBlock = 1; Activate(c); });
        Do(T.Arboretum, 0, c => { c.numSettled = 2; c.DoProductionAbility(); });
        foreach (T t in new[] { T.UnderseaStation, T.IsolationPod, T.StripMine }) Do(t, 1);   // no ability: the colonist settles
        // Entries accumulate: resources are never reset between calls, so each entry depends on
        // every call before it.
        Assert.Equal(new[] { "5 2 2 1 100", "5 2 4 1 200", "9 2 4 1 100", "9 3 4 1 200", "9 3 4 1 100?", "9 4 4 2 200", "15 4 3 2 100", "15 8 2 2 200",
            "15 8 2 3 100", "15 8 2 4 200", "15 8 2 4 200", "16 10 2 4 200", "16 13 2 4 100", "16 13 0 4 220", "16 16 0 4 100", "16 18 0 4 200", "16 18 0 4 100",
            "16 18 0 4 200", "16 18 0 4 200", "16 18 0 4 300", "16 18 0 6 300", "16 18 0 6 200", "16 22 0 6 000", "16 22 0 7 000", "24 22 0 7 000", "24 22 4 7 000" }, log);
        // a full hand discards; exploring next to a Temple of Knowledge draws 2, Reptilius gives 1 oxygen
        Put(6, 1, T.Reptilius);
        Put(6, 3, T.TempleOfKnowledge);
        Tap(C); Tap(B.GetCell(5, 2)); Tap(B.GetCell(6, 2));   // the colony ship's colonist moves (1 hydrogen) and explores
        // Two cards end up in the discard pile.
        Assert.Equal(("23 23 4 7", 2), (Res, CM.discard.Count));
        // Overwrites the first seven hand slots; after Mind Worms, none of them may remain, and
        // the card objects must match the hand list.
        for (int i = 0; i < 7; i++) CM.hand[i] = T.Novalis;
        Activate(Put(5, 1, T.MindWorms, 1));
        Assert.DoesNotContain(T.Novalis, CM.hand);
        Assert.Equal(CM.hand, CM.handCardObjects.Select(o => o.card.type));
        Singleton<RankManager>.Instance.currentRank = 2;
        // A placeholder goal set at rank 2 survives the first Fission Reactor activation and is
        // cleared by the second.
        G.currentGoal = new Goal(RewardType.None, T.None, ConditionType.None);
        RectCell fission = Put(5, 3, T.FissionReactor, 2);
        fission.numSettled = 1;
        Activate(fission);
        Assert.NotNull(G.currentGoal);
        Activate(fission);
        Assert.Null(G.currentGoal);
    }

    [Fact]
    public void MoveRanges()
    {
        RectCell home = B.GetCell(3, 2), ship = B.GetCell(4, 2), a = Put(6, 2, T.OpenSpace), b = Put(7, 2, T.OpenSpace);
        RectCell worm = Put(8, 2, T.Wormhole, 1), from = Put(5, 2, T.StarBase, 1);
        // Sets the card, taps the sector to select its colonist, checks the lit sectors, then
        // undoes so every case starts from the same board.
        void Moves(RectCell cell, T type, params RectCell[] lit)
        {
            cell.SetCardType(type);
            Tap(cell);
            Lit(lit);
            Host.Tap("undoButton", null);
        }
        Moves(from, T.StarBase, ship, home, a, b, from);   // its habitat: marked for settling
        // The same reach as Star Base, but the plant's own sector is not lit.
        Moves(from, T.PropulsionGelPlant, ship, home, a, b);
        Moves(from, T.NovaGate, ship, home, a, b, worm);
        Moves(worm, T.Wormhole, b, home);
        home.SpawnColonists(1);
        // Home needs a colonist spawned before it can be selected.
        Moves(home, T.Novalis, ship, worm);
    }
}
