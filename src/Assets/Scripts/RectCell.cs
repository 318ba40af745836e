/*
 * A board sector that creates its card object in Awake and passes taps on it to the Board. Its
 * card type is private and only changes through SetCardType or Clear. When a sector is explored,
 * SetCardType applies the explore abilities of cards already played or adjacent, then redraws.
 * Colonists are spawned as child Actors, up to MAX_COLONISTS, and laid out in a row by
 * UpdateCellDisplay. Their ready, settled and housed counts feed the activation checks and the
 * player's resource display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// One sector of the board: its card (face down until explored), its colonists (three at most) and its habitats.
public class RectCell : MonoBehaviour
{
    const int MAX_COLONISTS = 3;
    /// <summary>
    /// Passed to Board.ShowSelection by ShowActivation.
    /// </summary>
    static readonly Color ACTIVATION_COLOR = Helpers.HexToColor("67A52CFF");

    /// <summary>
    /// Grid coordinates; Adjacent casts them to int to look up neighbours.
    /// </summary>
    public Vector2 point;
    public CardType previousCardType;
    public CardType faceDownCardType;
    public int numSettled;
    public int bonusHabitats;
    public int bonusMilitary;
    public int stackSize;
    public int militaryBlock;
    public SpriteRenderer highlight;
    [NonSerialized]
    public CardObject cardObject;
    [NonSerialized]
    public List<Actor> colonists = new List<Actor>();

    CardType cardType;

    public bool hasPlayerUnit
    {
        get { return colonists.Count > 0; }
    }

    void Awake()
    {
        cardObject = Helpers.CreateInstance<CardObject>("Card", transform, false);
        // Taps on the card reach the Board together with this sector.
        cardObject.uiItem.OnClick += () => Singleton<Board>.Instance.CellTapped(this);
    }

    public CardType GetCardType()
    {
        return cardType;
    }

    // explored: the sector was just explored by the given colonist, which sets off the explore abilities.
    public void SetCardType(CardType type, Actor explorer = null, bool explored = false)
    {
        previousCardType = cardType;
        cardType = type;
        if (explored)
        {
            Board board = Singleton<Board>.Instance;
            if (board.HasCardPlayed(CardType.Reptilius))
            {
                Singleton<Player>.Instance.GainResource(ResourceType.Oxygen, 1);
            }
            if (board.HasCardPlayed(CardType.TempleOfLife) && explorer != null)
            {
                // The new colonist appears on the explorer's own sector, which need not be this
                // one, and it is not ready.
                explorer.cell.SpawnColonists(1, false, false);
            }
            // Any() counts adjacent TempleOfKnowledge sectors only once, so two such neighbours
            // still draw just two cards.
            if (Adjacent().Any(x => x.GetCardType() == CardType.TempleOfKnowledge))
            {
                Singleton<CardManager>.Instance.DrawCard(CardType.None, 7, false);
                Singleton<CardManager>.Instance.DrawCard(CardType.None, 7, false);
            }
            if (board.HasCardPlayed(CardType.Tarova))
            {
                Card.GetCurrentScavenge(true);
            }
        }
        cardObject.SetCard(new Card(type), true);
        UpdateCellDisplay();
    }

    // A face-down sector gets a new card from the deck that belongs to its block.
    public void SetMilitaryBlock(int block)
    {
        militaryBlock = block;
        // Explored sectors keep their card; only face-down ones are dealt a new one.
        if (cardType == CardType.None)
        {
            faceDownCardType = Singleton<Board>.Instance.DealFaceDown(block);
        }
        UpdateCellDisplay();
    }

    internal void Clear()
    {
        // Destroys the colonist objects, then empties the list.
        Helpers.ClearAndDestroyList(colonists);
        cardType = CardType.None;
        previousCardType = CardType.None;
        faceDownCardType = CardType.None;
        numSettled = 0;
        bonusHabitats = 0;
        bonusMilitary = 0;
        stackSize = 0;
        militaryBlock = 0;
        highlight.enabled = false;
        cardObject.SetCard(new Card(CardType.None), true);
        UpdateCellDisplay();
    }

    public void SpawnColonists(int num = 1, bool ready = true, bool silent = false)
    {
        for (int i = 0; i < num; i++)
        {
            // Stops at the cap. Asking for 3 on a sector that holds 2 adds 1 and shows the
            // reminder once, unless silent.
            if (IsFull())
            {
                if (!silent)
                {
                    Singleton<Game>.Instance.ShowReminderText(string.Format("Maximum {0} Colonists!", MAX_COLONISTS));
                }
                break;
            }
            Actor actor = Helpers.CreateInstance<Actor>("Colonist", transform, false);
            actor.cell = this;
            colonists.Add(actor);
            actor.SetReady(ready);
        }
        UpdateCellDisplay();
        // Colonist counts feed the totals the Player shows, so the display is refreshed here.
        Singleton<Player>.Instance.UpdateResourceDisplay();
    }

    public int NumColonists()
    {
        return colonists.Count;
    }

    public int NumReadyUnits()
    {
        return colonists.Count(x => x.ready);
    }

    public bool HasReadyUnit()
    {
        return NumReadyUnits() > 0;
    }

    public bool IsFull()
    {
        return NumColonists() >= MAX_COLONISTS;
    }

    public int GetNumHouses()
    {
        return Card.GetNumHouses(cardType, this);
    }

    internal List<RectCell> Adjacent()
    {
        Board board = Singleton<Board>.Instance;
        int x = (int)point.x;
        int y = (int)point.y;
        // Checks only the four side neighbours. Entries that GetCell returns as null are dropped,
        // so an edge sector gets fewer than four.
        RectCell[] around = { board.GetCell(x - 1, y), board.GetCell(x + 1, y), board.GetCell(x, y - 1), board.GetCell(x, y + 1) };
        return around.Where(c => c != null).ToList();
    }

    // Explored neighbours that are not planets (open space, stations, the colony ship).
    public int NumAdjacentNonPlanet()
    {
        // Unexplored neighbours, with type None, are not counted.
        return Adjacent().Count(c => c.GetCardType() != CardType.None && !Card.IsWorldType(Card.GetFoundationCategory(c.GetCardType())));
    }

    public void DoProductionAbility()
    {
        Card.DoProductionAbility(cardType, this);
        UpdateCellDisplay();
    }

    // A colonist here could activate its ability now (a full sector spawns no more colonists).
    public bool CanActivate()
    {
        return HasReadyUnit() && Card.CanActivateAbility(cardType, this, NumColonists()) && !(IsFull() && Card.ColonistSpawnAbility(cardType, NumColonists()));
    }

    // Marks this sector when a colonist here could activate its ability, or settle in a free habitat, now.
    public void ShowActivation()
    {
        // A sector with fewer settled colonists than houses is marked even when no colonist can
        // activate its ability.
        if (CanActivate() || numSettled < GetNumHouses())
        {
            Singleton<Board>.Instance.ShowSelection(point, ACTIVATION_COLOR);
        }
    }

    public void UpdateCellDisplay()
    {
        cardObject.UpdateDisplay(this);
        for (int i = 0; i < colonists.Count; i++)
        {
            // Colonists sit in a row 60 units apart, at x = -60, 0 and 60 for the three slots, at
            // y = -110.
            colonists[i].transform.localPosition = new Vector3(-60f + 60f * i, -110f, -1f);
        }
    }
}
