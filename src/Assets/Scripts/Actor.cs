/*
 * A colonist's ready state and its move highlights. `SetReady` tints the sprite and refreshes the
 * sector. `ShowMoves` enlarges the colonist and then spreads step by step over explored
 * neighbours, up to a range chosen by the sector's card, adding the Wormhole–homeworld links.
 * `cell` is not serialized and must be set before either call; `Board.Move` keeps it in step with
 * the colonist's parent sector. `Board.RemoveActorZoom` undoes the enlargement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A colonist on a sector: ready to act, or exhausted until the next turn.
public class Actor : MonoBehaviour
{
    static readonly Color MOVE_COLOR = Helpers.HexToColor("2C8BA5FF");
    const float ZOOM = 1.3f;

    public SpriteRenderer sprite;
    public bool ready;
    [NonSerialized]
    public RectCell cell;

    public void SetReady(bool isReady)
    {
        ready = isReady;
        sprite.color = isReady ? Color.white : Color.grey;
        cell.UpdateCellDisplay();
    }

    // Highlights the sectors this colonist can move to: explored sectors with room, one space per hydrogen,
    // further off the sectors that say so, and between a Wormhole and the homeworld.
    public void ShowMoves()
    {
        transform.localScale = Vector3.one * ZOOM;
        Board board = Singleton<Board>.Instance;
        CardType here = cell.GetCardType();
        // The zoom is already applied when this returns, so the colonist looks selected but no
        // sector is marked.
        if (Singleton<Player>.Instance.NumResource(ResourceType.Hydrogen) < 1 && !Card.GivesFreeMoves(here))
        {
            return;
        }
        // The start sector seeds `reached` so the search never steps back onto it; it is dropped
        // again when highlighting.
        List<RectCell> reached = new List<RectCell> { cell };
        List<RectCell> frontier = new List<RectCell> { cell };
        for (int step = 0; step < MoveRange(here) && frontier.Count > 0; step++)
        {
            // `Distinct` removes neighbours shared by two frontier cells in the same step, which
            // the `reached` check can't see yet. Face-down sectors stop the spread. Full sectors
            // still pass it on and are only left unmarked below. For example, with range 2, step 0
            // reaches the explored neighbours and step 1 reaches theirs.
            frontier = frontier.SelectMany(x => x.Adjacent()).Distinct().Where(x => x.GetCardType() != CardType.None && !reached.Contains(x)).ToList();
            reached.AddRange(frontier);
        }
        if (here == CardType.Wormhole)
        {
            // These links ignore range; a sector may appear twice in `reached`, which only marks
            // it twice.
            reached.AddRange(board.AllCells().Where(x => IsHomeworld(x.GetCardType())));
        }
        else if (IsHomeworld(here))
        {
            reached.AddRange(board.AllCells().Where(x => x.GetCardType() == CardType.Wormhole));
        }
        foreach (RectCell target in reached.Where(x => x != cell && !x.IsFull()))
        {
            board.ShowSelection(target.point, MOVE_COLOR);
        }
    }

    int MoveRange(CardType here)
    {
        switch (here)
        {
            case CardType.NovaGate:
                // 9 + 5 = 14 is more than the largest grid distance of 8 + 4 = 12, so every
                // connected explored sector is in range.
                return Board.WIDTH + Board.HEIGHT;
            case CardType.HiveTower:
                // The stack size is floored at 1, so an empty stack still moves one step.
                return Mathf.Max(1, cell.stackSize);
            case CardType.PropulsionGelPlant:
            case CardType.StarBase:
                return 2;
        }
        if (Singleton<Board>.Instance.HasCardPlayed(CardType.DecrepitBoostDepot) && Card.GetCurrentScavenge().Get(ResourceType.Hydrogen) > 0)
        {
            return 3;
        }
        return 1;
    }

    static bool IsHomeworld(CardType type)
    {
        // Homeworlds are the enum values from `Novalis` to `MAX_HOMEWORLD` inclusive, plus two
        // types outside that span.
        return ((int)type >= (int)CardType.Novalis && (int)type <= Card.MAX_HOMEWORLD) || type == CardType.Novalis2 || type == CardType.Carthagos2;
    }
}
