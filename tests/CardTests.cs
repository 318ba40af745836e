using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = CardType;

// A new game: colony ship at 4,2, Novalis at 3,2, H5 O2 M1, no cards.
public class CardTests : GameTest, IDisposable
{
    static Game G => Singleton<Game>.Instance;
    static Board B => Singleton<Board>.Instance;
    static Player P => Singleton<Player>.Instance;
    static CardManager CM => Singleton<CardManager>.Instance;
    static string Res => string.Join(" ", P.hydrogen, P.oxygen, P.metal, CM.hand.Count);
    static string I(string s) => Card.AddIcons(s);

    public CardTests()
    {
        StartGame();
        DismissAllPopups();
    }

    public void Dispose() => Assert.Empty(Host.exceptions);

    static RectCell Put(int x, int y, T type, int colonists = 0)
    {
        RectCell cell = B.GetCell(x, y);
        cell.SetCardType(type);
        cell.SpawnColonists(colonists, true, true);
        return Card.lastActivatedCell = cell;
    }

    static void Lit(params RectCell[] cells) => Assert.Equal(cells.OrderBy(c => c.name), B.AllCells().Where(c => c.highlight.enabled).OrderBy(c => c.name));

    static void Showcase(T type)
    {
        for (int level = 2; !UnlockManager.IsUnlocked(type); level++) UnlockManager.UnlockTriggeredByLevelUp(level);
    }

    [Fact]
    public void CardFace()
    {
        RectCell cell = Put(5, 2, T.AsteroidRefinery);
        Put(6, 2, T.OpenSpace);
        Put(5, 1, T.RockWorld);
        CM.DrawCard(T.AsteroidRefinery);
        var hand = CM.handCardObjects[0];
        Assert.Equal(("Asteroid Refinery", 17, 30, 20, I("{M}"), "- Any World -", "power-generator"), (hand.titleText.text, hand.titleText.fontSize,
            hand.mainText.fontSize, hand.passiveText.fontSize, hand.costText.text, hand.placementText.text, hand.planetSprite.sprite.name));
        Assert.Equal((I("{P} : *{M}"), I("2 {A}\n*1 Per Adjacent Non-Planet Sector")), (hand.mainText.text, hand.passiveText.text));
        Assert.Equal((Helpers.HexToColor("64288764"), Helpers.HexToColor("3A055964")), (hand.background.color, hand.titleBackground.color));
        var hover = G.ShowHoveredCard(T.AsteroidRefinery, cell);
        Assert.Equal((I("{P} : 2 {M}"), I("2 {A}")), (hover.mainText.text, hover.passiveText.text));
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
        var matter = Put(5, 2, T.MatterCollector).cardObject;
        Assert.StartsWith(I("{P} : 2 {O}"), G.ShowHoveredCard(T.JiShrine, ji).mainText.text);
        Assert.EndsWith(I("Prod 3{H}"), G.ShowHoveredCard(T.TaoShrine, tao).passiveText.text);
        Assert.Equal((I("{P} : 1 {H}"), I("Prod: 1{M}")), (matter.mainText.text, matter.passiveText.text));
    }

    [Fact]
    public void DecksDealUnlockedShowcaseFirst()
    {
        Host.Reset();
        Showcase(T.StripMine);
        StartGame();
        Assert.Equal(T.StripMine, CM.playerDeck[0]);
        var dealt = Enumerable.Range(0, 80).Select(i => Card.GetNextPlayerCard()).ToList();
        Assert.Equal(Card.GetAllPlayerCards(true).Where(x => x != T.ArtificialWorld).ToHashSet(), dealt.ToHashSet());
        Assert.DoesNotContain(T.InfestedColony, dealt);
        Assert.DoesNotContain(T.MirrorAnomaly, Card.GetAllPlayerCards(false));
    }

    [Fact]
    public void AbilityByColonistCount()
    {
        RectCell water = Put(5, 2, T.WaterWorld, 1);
        Card.DoAbility(T.WaterWorld, water.NumColonists(), water);
        Assert.Equal("5 2 1 1", Res);
        water.SpawnColonists(2);
        Card.DoAbility(T.WaterWorld, water.NumColonists(), water);
        Assert.Equal("7 3 1 1", Res);
    }

    [Fact]
    public void PlayHighlightsBuildableSectors()
    {
        RectCell rock = Put(5, 1, T.RockWorld), vista = Put(6, 2, T.ShiftingVista), water = Put(2, 2, T.WaterWorld);
        RectCell space = Put(5, 2, T.OpenSpace), mine = Put(6, 1, T.MiningColony);
        Put(5, 3, T.GasWorld);
        mine.stackSize = 3;
        foreach (T type in new[] { T.MilitarySettlement, T.OrbitalLab, T.CloudCity })
        {
            CM.castingCardType = type;
            new Card(type).Play();
            Assert.Equal((InputState.CastingCard, true), (G.inputState, CM.canRewindCard));
            Lit(type == T.OrbitalLab ? new[] { space, vista } : type == T.CloudCity ? new[] { mine, vista } : new[] { rock, water, vista, mine });
        }
    }

    [Fact]
    public void ChooseASectorStates()
    {
        RectCell rock = Put(5, 1, T.RockWorld), water = Put(5, 3, T.WaterWorld), space = Put(6, 2, T.OpenSpace);
        RectCell jungle = Put(6, 3, T.JungleWorld), mine = Put(6, 1, T.MiningColony), pods = Put(2, 2, T.BubblePods, 2);
        Put(1, 2, T.Metropolis);
        Card.DoAbility(T.YangTi, 1, Put(5, 2, T.YangTi, 1));
        Assert.Equal((InputState.ChooseCellForCard, T.YangTi), (G.inputState, G.chooseCellCardType));
        Lit(rock, water, space);
        Card.DoSettleAbility(T.Origin, 1, space);
        Lit(rock, water, jungle);
        P.GainResource(ResourceType.Metal, 1);
        Card.DoAbility(T.HabitatFactory, 1, space);
        Lit(mine, pods);
        Card.DoSettleAbility(T.ArazoaArchives, 1, space);
        Lit(B.AllCells().Where(c => c.GetCardType() == T.None).ToArray());
        pods.colonists[1].SetReady(false);
        Card.DoSettleAbility(T.StimTrialDepot, 1, space);
        Lit(pods);
    }

    [Fact]
    public void UpgradesAndRuins()
    {
        RectCell home = B.GetCell(3, 2), carthagos = Put(5, 2, T.Carthagos), ruins = Put(6, 2, T.AlienRuins);
        Assert.False(Card.CanActivateAbility(T.Novalis, home, 1));
        P.GainResource(ResourceType.Metal, 3);
        Card.DoAbility(T.Novalis, 1, home);
        Assert.Equal((T.Novalis2, 3, I("0/3{D}")), (home.GetCardType(), home.GetNumHouses(), home.cardObject.placementText.text));
        Card.DoAbility(T.Carthagos, 1, carthagos);
        Card.DoAbility(T.AlienRuins, 1, ruins);
        Card.DoAbility(T.AlienRuins, 2, ruins);
        Assert.Equal(("7 6 4 1", T.Carthagos2, "3", T.OpenSpace), (Res, carthagos.GetCardType(), G.militaryTotalText.text, ruins.GetCardType()));
    }

    [Fact]
    public void ComesIntoPlay()
    {
        RectCell terraform = Put(5, 2, T.TerraformWorld), space = Put(6, 2, T.OpenSpace), mirror = Put(5, 3, T.RockWorld);
        Card.DoComesIntoPlayAbility(T.TerraformWorld, terraform);
        TapPopup("ButtonTwoClicked");
        Card.DoComesIntoPlayAbility(T.TempleOfDiscovery, Put(5, 1, T.TempleOfDiscovery));
        Assert.Equal("Water World|Unexplored", terraform.cardObject.titleText.text + "|" + space.cardObject.titleText.text);
        Assert.NotEqual(T.None, space.faceDownCardType);
        mirror.SetCardType(T.MirrorAnomaly);
        Card.DoComesIntoPlayAbility(T.MirrorAnomaly, mirror);
        Assert.True(OnScreen("Rock World"));
        TapPopup("ButtonTwoClicked");
        Assert.Equal((6, 3, T.None), (P.hydrogen, P.metal, Card.choosingCardOption));
    }

    [Fact]
    public void SettleAbilities()
    {
        RectCell cell = Put(5, 2, T.UtopiaColony);
        Card.DoSettleAbility(T.UtopiaColony, 1, cell);
        cell.numSettled = 2;
        Card.DoSettleAbility(T.UtopiaColony, 1, cell);
        Card.DoSettleAbility(T.StarCantina, 1, cell);
        Assert.True(OnScreen("FTL Event!"));
        var choice = (PopupTwoCardChoices)Singleton<PopupManager>.Instance.mCurrentPopup;
        choice.cardTwo.uiItem.SimulateClick();
        Host.Frame();
        Assert.Equal(("7 4 3 1", choice.cardTwo.card.type, false), (Res, CM.hand[0], Singleton<PopupManager>.Instance.IsShowingPopup()));
    }

    [Fact]
    public void ProductionColonistLimit()
    {
        RectCell home = B.GetCell(3, 2);
        home.DoProductionAbility();
        Assert.Equal((1, 1), (home.NumColonists(), CM.hand.Count));
        home.SpawnColonists(2);
        home.DoProductionAbility();
        Assert.Equal((3, 2), (home.NumColonists(), CM.hand.Count));
        Assert.Equal("Novalis - Maximum 3 Colonists!", G.currentReminderText.text.text);
    }

    [Fact]
    public void ScavengeRerollAndTribunal()
    {
        RectCell cell = Put(5, 2, T.CarefulScrapbots, 1);
        var s = Card.GetCurrentScavenge().values;
        Card.DoAbility(T.CarefulScrapbots, 1, cell);
        Card.Scavenge(cell, true);
        Assert.Equal(string.Join(" ", 5 + 2 * s[0], 2 + 2 * s[1], 1 + 2 * s[2], 2 * s[3]), Res);
        Put(6, 2, T.DiligenceTribunal).numSettled = 1;
        int oxygen = P.oxygen + Card.GetCurrentScavenge().Get(ResourceType.Oxygen) + 1;
        Card.DoAbility(T.Tarova, 1, Put(5, 1, T.Tarova, 1));
        B.GetCell(5, 3).SetCardType(T.GasWorld, null, true);
        Assert.Equal((oxygen, 7), (P.oxygen, Card.scavengesList.Count));
    }

    [Fact]
    public void AbilitiesSettlingAndExploring()
    {
        var log = new List<string>();
        void Do(T type, int n, Action<RectCell> act = null)
        {
            B.GetCell(5, 2).Clear();
            RectCell c = Put(5, 2, type, n);
            (act ?? (x => Card.DoAbility(type, n, x)))(c);
            log.Add($"{Res} {c.NumColonists()}{c.bonusMilitary}{c.bonusHabitats}{(Singleton<PopupManager>.Instance.IsShowingPopup() ? "?" : "")}");
            DismissAllPopups();
        }
        foreach (T t in new[] { T.WatchfulHermit, T.FuelDepot, T.OrbitalLab, T.ProcessingFacility, T.Sirius, T.GenesisVats, T.WarriorCommune, T.JungleWorld, T.DesertedHabitats, T.AlienCloningCenter })
        {
            Do(t, 1);
            Do(t, 2);
        }
        Do(T.Sirius, 3);
        Do(T.JungleWorld, 1, c => { c.militaryBlock = 1; Card.DoAbility(T.JungleWorld, 1, c); });
        Do(T.Arboretum, 0, c => { c.numSettled = 2; c.DoProductionAbility(); });
        foreach (T t in new[] { T.UnderseaStation, T.IsolationPod, T.StripMine })
            Do(t, 1, c => Card.DoSettleAbility(t, 1, c));
        Assert.Equal(new[] { "5 2 2 1 100", "5 2 4 1 200", "9 2 4 1 100", "9 3 4 1 200", "9 3 4 1 100?", "9 4 4 2 200", "15 4 3 2 100", "15 8 2 2 200",
            "15 8 2 3 100", "15 8 2 4 200", "15 8 2 4 200", "16 10 2 4 200", "16 13 2 4 100", "16 13 0 4 220", "16 16 0 4 100", "16 18 0 4 200", "16 18 -2 4 102",
            "16 18 -4 4 202", "16 18 -4 4 200", "16 18 -4 4 300", "16 18 -4 6 300", "16 18 -4 6 200", "16 22 -4 6 000", "16 22 -4 7 100", "24 22 -4 7 100", "24 22 0 7 100" }, log);
        // a full hand discards; exploring next to a Temple of Knowledge draws 2, Reptilius gives 1 oxygen
        Put(6, 1, T.Reptilius);
        Put(7, 3, T.TempleOfKnowledge);
        B.GetCell(6, 3).SetCardType(T.GasWorld, null, true);
        Assert.Equal(("24 23 0 7", 2), (Res, CM.discard.Count));
        for (int i = 0; i < 7; i++) CM.hand[i] = T.Novalis;
        Card.DoSettleAbility(T.MindWorms, 1, Put(5, 2, T.MindWorms));
        Assert.DoesNotContain(T.Novalis, CM.hand);
        Assert.Equal(CM.hand, CM.handCardObjects.Select(o => o.card.type));
        Singleton<RankManager>.Instance.currentRank = 2;
        G.currentGoal = new Goal(RewardType.None, T.None, ConditionType.None);
        RectCell fission = Put(5, 2, T.FissionReactor);
        fission.numSettled = 2;
        Card.DoSettleAbility(T.FissionReactor, 1, fission);
        Assert.NotNull(G.currentGoal);
        fission.numSettled = 3;
        Card.DoSettleAbility(T.FissionReactor, 1, fission);
        Assert.Null(G.currentGoal);
    }

    [Fact]
    public void MoveRanges()
    {
        RectCell home = B.GetCell(3, 2), ship = B.GetCell(4, 2), a = Put(6, 2, T.OpenSpace), b = Put(7, 2, T.OpenSpace);
        RectCell worm = Put(8, 2, T.Wormhole, 1), from = Put(5, 2, T.StarBase, 1);
        void Moves(RectCell cell, T type, params RectCell[] lit)
        {
            B.RemoveSelection();
            cell.SetCardType(type);
            cell.colonists[0].ShowMoves();
            Lit(lit);
        }
        Moves(from, T.StarBase, ship, home, a, b);
        Moves(from, T.PropulsionGelPlant, ship, home, a, b);
        Moves(from, T.NovaGate, ship, home, a, b, worm);
        Moves(worm, T.Wormhole, b, home);
        home.SpawnColonists(1);
        Moves(home, T.Novalis, ship, worm);
    }
}
