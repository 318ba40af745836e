using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The grid of sectors: the colony ship at the centre (4, 2), the homeworld at (3, 2), the rest face down.
// A sector d steps from the centre lies under a military block of d - 3; those under 3 hold deep space.
public class Board : Singleton<Board>
{
    public const int WIDTH = 9;
    public const int HEIGHT = 5;
    const float CELL_WIDTH = 230f;
    const float CELL_HEIGHT = 300f;

    static readonly Color PLACEMENT_COLOR = Helpers.HexToColor("D8C415FF");
    static readonly Color CHOOSE_COLOR = Helpers.HexToColor("D88215FF");
    static readonly Color ACTOR_COLOR = Helpers.HexToColor("C0392BFF");
    // Yang'ti changes a world one step along: O. Space > Gas > Rock > Water > Jungle.
    static readonly CardType[] WORLD_STEPS = { CardType.OpenSpace, CardType.GasWorld, CardType.RockWorld, CardType.WaterWorld, CardType.JungleWorld };

    [NonSerialized]
    public Actor selectedActor;
    // the sector a colonist has just moved to: its marked neighbours may be explored
    [NonSerialized]
    public RectCell exploreCell;
    [NonSerialized]
    public Action endOfMoveAction;
    List<RectCell> cells = new List<RectCell>();

    public List<Actor> actorsOnBoard
    {
        get { return cells.SelectMany(x => x.colonists).ToList(); }
    }

    public void Init()
    {
        if (cells.Count == 0)
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    RectCell cell = new GameObject(string.Format("Cell {0},{1}", x, y)).AddComponent<RectCell>();
                    cell.transform.SetParent(transform, false);
                    cell.transform.localPosition = new Vector3((x - WIDTH / 2) * CELL_WIDTH + 45f, (y - HEIGHT / 2) * CELL_HEIGHT + 275f, 0);
                    cell.point = new Vector2(x, y);
                    cells.Add(cell);
                }
            }
            Singleton<Game>.Instance.undoButton.OnClick += Undo;
        }
        ClearBoard();
        bool tutorial = Game.gameMode == GameMode.Tutorial;
        RectCell center = GetCenterCell();
        foreach (RectCell cell in cells)
        {
            int distance = (int)(Mathf.Abs(cell.point.x - center.point.x) + Mathf.Abs(cell.point.y - center.point.y));
            cell.SetMilitaryBlock(Mathf.Max(0, distance - 3));
            if (tutorial && cell.faceDownCardType == CardType.WaterWorld)
            {
                cell.faceDownCardType = CardType.JungleWorld; // the tutorial's Water Worlds are the two by the homeworld that step 13 may explore
            }
        }
        center.SetCardType(CardType.ColonyShip, null, false);
        center.SpawnColonists(1, true, true);
        GetCell(3, 2).SetCardType(tutorial ? CardType.Novalis : Card.GetNextHomeworld(), null, false);
        if (tutorial)
        {
            GetCell(2, 2).faceDownCardType = CardType.RockWorld;
            GetCell(3, 1).faceDownCardType = CardType.WaterWorld;
            GetCell(3, 3).faceDownCardType = CardType.WaterWorld;
        }
        Singleton<Player>.Instance.UpdateResourceDisplay();
    }

    // Deals a face-down card for a sector: deep space under a military block of 3 or more.
    internal CardType DealFaceDown(int militaryBlock)
    {
        bool deep = militaryBlock >= 3;
        List<CardType> deck = deep ? Singleton<CardManager>.Instance.midExploreDeck : Singleton<CardManager>.Instance.exploreDeck;
        if (deck.Count < 1)
        {
            deck.Add(deep ? Card.GetNextDeepSpaceCard() : Card.GetNextExploreCard());
        }
        CardType type = deck[0];
        deck.RemoveAt(0);
        return type;
    }

    public void ClearBoard()
    {
        foreach (RectCell cell in cells)
        {
            cell.Clear();
        }
    }

    public List<RectCell> AllCells()
    {
        return cells;
    }

    public RectCell GetCell(int x, int y)
    {
        if (x < 0 || y < 0 || x >= WIDTH || y >= HEIGHT)
        {
            return null;
        }
        return cells[y * WIDTH + x];
    }

    public RectCell GetCenterCell()
    {
        return GetCell(WIDTH / 2, HEIGHT / 2);
    }

    public int NumSettled()
    {
        return cells.Sum(x => x.numSettled);
    }

    public int NumReadyColonists()
    {
        return cells.Sum(x => x.NumReadyUnits());
    }

    // Colonists standing on the board: settled colonists live in habitats and need no oxygen.
    public int NumExposedColonists()
    {
        return cells.Sum(x => x.NumColonists());
    }

    // World types count by foundation (a Mining Colony is a Rock World; the Yin Shrine counts as every world).
    public int NumCardPlayed(CardType type)
    {
        if (Card.IsWorldType(type))
        {
            return cells.Count(x => x.GetCardType() == type || Card.GetFoundationCategory(x.GetCardType()) == type || x.GetCardType() == CardType.YinShrine);
        }
        return cells.Count(x => x.GetCardType() == type);
    }

    public bool HasCardPlayed(CardType type)
    {
        return NumCardPlayed(type) > 0;
    }

    public static bool HasCardPlayedInternal(CardType type)
    {
        return Singleton<Board>.HasPrivateInstance() && Singleton<Board>.Instance.HasCardPlayed(type);
    }

    public int TotalMilitary()
    {
        return cells.Sum(x => Card.GetNumMilitary(x.GetCardType(), x));
    }

    public bool CanActivateColonist()
    {
        return cells.Any(x => x.HasReadyUnit() && Card.CanActivateAbility(x.GetCardType(), x, x.NumColonists()));
    }

    public List<RectCell> GetProductionAbilityCells()
    {
        return cells.Where(x => Card.HasProductionAbility(x.GetCardType())).ToList();
    }

    public void ShowSelection(Vector2 point, Color color)
    {
        RectCell cell = GetCell((int)point.x, (int)point.y);
        cell.highlight.enabled = true;
        cell.highlight.color = color;
    }

    public void RemoveSelection()
    {
        foreach (RectCell cell in cells)
        {
            cell.highlight.enabled = false;
        }
    }

    public void RemoveCellVisuals()
    {
        RemoveSelection();
        foreach (RectCell cell in cells)
        {
            cell.UpdateCellDisplay();
        }
    }

    public void RemoveActorZoom()
    {
        foreach (Actor actor in actorsOnBoard)
        {
            actor.transform.localScale = Vector3.one;
        }
    }

    void ShowCells(Func<RectCell, bool> condition, Color color)
    {
        foreach (RectCell cell in cells.Where(condition).ToList())
        {
            ShowSelection(cell.point, color);
        }
    }

    // The sectors a card may be built on: its foundation types, a stack of 3 or more cards for "DevelopedWorld"
    // ("- Stack 3+ -"), and the Shifting Vista, which takes any card.
    public void ShowPlacementsForCard(CardType type)
    {
        List<CardType> allowed = Card.GetBuildableCardTypes(type);
        ShowCells(x => x.GetCardType() != CardType.None && (allowed.Contains(x.GetCardType()) || x.GetCardType() == CardType.ShiftingVista ||
            (allowed.Contains(CardType.DevelopedWorld) && x.stackSize >= 3)), PLACEMENT_COLOR);
    }

    public void ShowActorCells()
    {
        ShowCells(x => x.hasPlayerUnit, ACTOR_COLOR);
    }

    public void ShowChangeWorldCells()
    {
        ShowCells(x => WORLD_STEPS.Take(WORLD_STEPS.Length - 1).Contains(x.GetCardType()), CHOOSE_COLOR);
    }

    public void ShowAllExplorable()
    {
        ShowCells(x => x.GetCardType() == CardType.None, CHOOSE_COLOR);
    }

    public void ShowAllRefreshable()
    {
        ShowCells(x => x.NumReadyUnits() < x.NumColonists(), CHOOSE_COLOR);
    }

    // Habitat Factory: a sector that has habitats, at most maxHabitats of them ("Must be <5").
    public void ShowAllHabitats(int maxHabitats)
    {
        ShowCells(x => x.GetNumHouses() > 0 && x.GetNumHouses() <= maxHabitats, CHOOSE_COLOR);
    }

    // Origin: the bare worlds (Jungle, Water, Rock, Gas).
    public void ShowDestoryWorldCells()
    {
        ShowCells(x => (int)x.GetCardType() >= (int)CardType.JungleWorld && (int)x.GetCardType() <= Card.MAX_EXPLORE, CHOOSE_COLOR);
    }

    // A tap on a sector (its card's button), by the state of the turn. Nothing happens while a popup holds the board;
    // a tap away from a "Use ability or settle" popup dismisses it.
    public void CellTapped(RectCell cell)
    {
        Game game = Singleton<Game>.Instance;
        PopupManager popups = Singleton<PopupManager>.Instance;
        if (popups.DismissablePopup())
        {
            popups.DismissPopup();
            game.GoToBaseState();
            return;
        }
        if (popups.BlockBoardActions())
        {
            return;
        }
        bool marked = cell.highlight.enabled;
        switch (game.inputState)
        {
            case InputState.Playing:
                game.ShowHoveredCard(cell.GetCardType(), cell);
                if (cell.HasReadyUnit())
                {
                    selectedActor = cell.colonists.First(x => x.ready);
                    exploreCell = null;
                    game.GoToState(InputState.UnitSelected);
                }
                break;
            case InputState.UnitSelected:
                if (exploreCell != null && marked)
                {
                    cell.SetCardType(cell.faceDownCardType, selectedActor, true);
                    game.GoToBaseState();
                }
                else if (exploreCell == null && cell == selectedActor.cell)
                {
                    Activate(cell);
                }
                else if (exploreCell == null && marked)
                {
                    Move(cell);
                }
                else
                {
                    game.GoToBaseState();
                }
                break;
            case InputState.CastingCard:
                if (marked)
                {
                    Singleton<CardManager>.Instance.BuildCard(cell);
                }
                else
                {
                    game.GoToBaseState();
                }
                break;
            case InputState.ChooseCellForCard:
                if (marked)
                {
                    CompleteCardChoice(game.chooseCellCardType, cell);
                    game.GoToBaseState();
                }
                break;
            case InputState.Suffocating:
                if (cell.hasPlayerUnit)
                {
                    Suffocate(cell);
                }
                break;
        }
    }

    // The selected colonist moves (1 hydrogen, unless its sector gives free moves) and stays ready; the unexplored
    // neighbours of its new sector that the board's military can protect are marked for exploring.
    void Move(RectCell to)
    {
        Actor actor = selectedActor;
        RectCell from = actor.cell;
        if (!Card.GivesFreeMoves(from.GetCardType()))
        {
            Singleton<Player>.Instance.SpendResource(ResourceType.Hydrogen, 1);
        }
        from.colonists.Remove(actor);
        to.colonists.Add(actor);
        actor.cell = to;
        actor.transform.SetParent(to.transform, false);
        from.UpdateCellDisplay();
        to.UpdateCellDisplay();
        if (TutorialManager.InTutorial())
        {
            Singleton<TutorialManager>.Instance.TutorialMoveDone();
        }
        RemoveSelection();
        exploreCell = to;
        ShowCells(x => x.GetCardType() == CardType.None && x.militaryBlock <= TotalMilitary() && to.Adjacent().Contains(x), CHOOSE_COLOR);
        if (!cells.Any(x => x.highlight.enabled))
        {
            Singleton<Game>.Instance.GoToBaseState();
        }
    }

    // A tap on the selected colonist's own sector: its ability (for the number of colonists there), or settling in a
    // free habitat; a popup asks when both can be done.
    void Activate(RectCell cell)
    {
        Actor actor = selectedActor;
        Card.lastActivatedCell = cell;
        Card.lastActivatedActor = actor;
        bool ability = cell.CanActivate();
        bool settle = cell.numSettled < cell.GetNumHouses();
        if (ability && settle)
        {
            Singleton<PopupManager>.Instance.ShowPopupTwoButtons("Use ability or settle?", "Use Ability", () => UseAbility(actor), "Settle", () => Settle(actor), "PopupTwoButtons");
        }
        else if (ability)
        {
            UseAbility(actor);
        }
        else if (settle)
        {
            Settle(actor);
        }
        else
        {
            Singleton<Game>.Instance.GoToBaseState();
        }
    }

    void UseAbility(Actor actor)
    {
        RectCell cell = actor.cell;
        actor.SetReady(false);
        Card.DoAbility(cell.GetCardType(), cell.NumColonists(), cell);
        EndAction();
    }

    // The colonist leaves the board for a habitat; the game is won when the settled colonists reach the score goal.
    void Settle(Actor actor)
    {
        RectCell cell = actor.cell;
        cell.numSettled++;
        RemoveColonist(actor);
        Card.DoSettleAbility(cell.GetCardType(), cell.NumColonists(), cell);
        // the settle passives of the board: Kuldar, Nomadic Tribe (once), each Hydrogen Nursery, each Galactic Library beside
        Player player = Singleton<Player>.Instance;
        if (HasCardPlayed(CardType.Kuldar))
        {
            player.GainResource(ResourceType.Hydrogen, 2);
        }
        if (HasCardPlayed(CardType.NomadicTribe))
        {
            Card.Scavenge(cell);
        }
        cells.Where(x => x.GetCardType() == CardType.HydrogenNusery).ToList().ForEach(x => x.SpawnColonists(1, false, false));
        foreach (RectCell library in cell.Adjacent().Where(x => x.GetCardType() == CardType.GalacticLibrary))
        {
            Singleton<CardManager>.Instance.DrawCard(CardType.None, 7, false);
            player.GainResource(ResourceType.Oxygen, 1);
        }
        EndAction();
        Singleton<Game>.Instance.CheckGameOver();
    }

    // Back to Playing, unless the ability asks for a sector (ChooseCellForCard) and marks one.
    void EndAction()
    {
        InputState state = Singleton<Game>.Instance.inputState;
        if (state == InputState.UnitSelected || (state == InputState.ChooseCellForCard && !cells.Any(x => x.highlight.enabled)))
        {
            Singleton<Game>.Instance.GoToBaseState();
        }
    }

    void RemoveColonist(Actor actor)
    {
        actor.cell.colonists.Remove(actor);
        Destroy(actor.gameObject);
        actor.cell.UpdateCellDisplay();
    }

    // One colonist of the sector suffocates, paying back its oxygen; once the oxygen is paid, the turn goes on.
    void Suffocate(RectCell cell)
    {
        Game game = Singleton<Game>.Instance;
        RemoveColonist(cell.colonists[0]);
        Singleton<Player>.Instance.GainResource(ResourceType.Oxygen, Game.GetColonistOxygenAmount(), false, default(Vector3), true);
        if (Singleton<Player>.Instance.NumResource(ResourceType.Oxygen) < 0)
        {
            game.GoToState(InputState.Suffocating);
            return;
        }
        game.GoToState(InputState.EnemyTurn);
        game.GoToNextTurn();
    }

    // The sector chosen for a card's ability (going back to Playing then shows every sector anew).
    void CompleteCardChoice(CardType cardType, RectCell cell)
    {
        CardType type = cell.GetCardType();
        switch (cardType)
        {
            case CardType.YangTi:
                cell.SetCardType(WORLD_STEPS[Array.IndexOf(WORLD_STEPS, type) + 1], null, false);
                break;
            case CardType.ArazoaArchives:
                cell.SetCardType(cell.faceDownCardType, null, true);
                break;
            case CardType.StimTrialDepot:
                cell.colonists.ForEach(x => x.SetReady(true));
                break;
            case CardType.HabitatFactory:
                cell.bonusHabitats++;
                break;
            case CardType.Origin:
                // Origin's "Destroy Resources: Gas: 10{H} Jungle: 8{O} Rock: 5{M} Water: 3{C}"
                Singleton<Player>.Instance.Gain(type == CardType.GasWorld ? new Cost(10) : type == CardType.JungleWorld ? new Cost(0, 8) :
                    type == CardType.RockWorld ? new Cost(0, 0, 5) : new Cost(0, 0, 0, 3), cell);
                cell.SetCardType(CardType.OpenSpace, null, false);
                break;
        }
    }

    // The undo button: back from a selected colonist, or from a card not yet placed (it stays in the hand).
    void Undo()
    {
        Game game = Singleton<Game>.Instance;
        if (game.inputState == InputState.UnitSelected || (game.inputState == InputState.CastingCard && Singleton<CardManager>.Instance.canRewindCard))
        {
            game.GoToBaseState();
        }
    }
}
