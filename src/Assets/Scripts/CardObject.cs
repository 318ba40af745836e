/*
 * Shows a card's texts, colours and art, all taken from `Card`'s lookups by type. `SetCard` fills
 * the type-wide texts. `UpdateDisplay` then replaces the middle and bottom texts with the numbers
 * for one sector, and adds habitats and colonists when this is that sector's own card. It reads
 * `card`, so `SetCard` must run first. The discard resource is drawn at random and its sprite is
 * loaded by name.
 */
using TMPro;
using UnityEngine;

// A card as shown: in the hand, on a sector of the board, or on its own (hover, choice, unlock). The "Card" prefab.
[RequireComponent(typeof(BoxCollider))]
public class CardObject : MonoBehaviour
{
    /// <summary>
    /// The sorting offset that lifts or lowers every sprite of the card together.
    /// </summary>
    const int SORTING_STEP = 100;

    public Card card;
    public tk2dUIItem uiItem;
    public TextMeshPro titleText;
    public TextMeshPro mainText;
    public TextMeshPro passiveText;
    public TextMeshPro costText;
    public TextMeshPro placementText;
    public SpriteRenderer background;
    public SpriteRenderer titleBackground;
    public SpriteRenderer planetSprite;
    public SpriteRenderer discardResourceSprite;
    public ResourceType discardResourceType = ResourceType.Hydrogen;

    /// <summary>
    /// Fetched on each read; `RequireComponent` guarantees a collider to find.
    /// </summary>
    public BoxCollider cardCollider
    {
        get { return GetComponent<BoxCollider>(); }
    }

    // hideDiscardResource: a card that is not in the hand shows no discard resource under it.
    public void SetCard(Card card, bool hideDiscardResource)
    {
        this.card = card;
        CardType type = card.type;
        titleText.text = Card.GetTitleText(type);
        titleText.fontSize = Card.GetTitleFontSize(type);
        mainText.text = Card.GetMiddleText(type);
        mainText.fontSize = Card.GetMiddleFontSize(type);
        passiveText.text = BottomText(type, null);
        passiveText.fontSize = Card.GetBottomFontSize(type);
        costText.text = Card.CostText(type);
        placementText.text = Card.PlacementText(type);
        background.color = Card.GetBackgroundColor(type);
        titleBackground.color = Card.GetTitleBackgroundColor(type);
        planetSprite.color = Card.GetPlanetSpriteColor(type);
        string spriteName = Card.GetPlanetSpriteName(type);
        // An empty sprite name leaves the planet blank instead of loading by that name.
        planetSprite.sprite = spriteName.Length > 0 ? Resources.Load<Sprite>(spriteName) : null;
        discardResourceSprite.gameObject.SetActive(!hideDiscardResource);
    }

    static string BottomText(CardType type, RectCell cell)
    {
        string passive = Card.GetPassiveText(type, cell);
        string production = Card.ProductionText(type, cell);
        // A newline is placed only between two non-empty parts; one empty part yields the other
        // alone.
        if (passive.Length > 0 && production.Length > 0)
        {
            return passive + "\n" + production;
        }
        return passive + production;
    }

    // The texts for this card on the given sector: its numbers and, on the sector's own card, the habitats
    // settled and the colonists there. A face-down sector shows its military block.
    public void UpdateDisplay(RectCell cell)
    {
        CardType type = card.type;
        if (type == CardType.None)
        {
            titleText.text = "Unexplored";
            // A block of 2, for example, shows "2{A}" as icons; an unblocked sector shows nothing.
            mainText.text = cell.militaryBlock > 0 ? Card.AddIcons(cell.militaryBlock + "{A}") : string.Empty;
            passiveText.text = string.Empty;
            costText.text = string.Empty;
            placementText.text = string.Empty;
            return;
        }
        mainText.text = Card.GetMiddleText(type, cell);
        passiveText.text = BottomText(type, cell);
        // The card may be shown on a sector holding another type, as on hover. It then keeps the
        // sector's numbers but no status.
        if (type != cell.GetCardType())
        {
            return;
        }
        string status = string.Empty;
        int houses = Card.GetNumHouses(type, cell);
        if (houses > 0)
        {
            // With 1 settled of 3 habitats, for example, this reads "1/3{D}".
            status = cell.numSettled + "/" + houses + "{D}";
        }
        if (cell.NumColonists() > 0)
        {
            // The leading spaces separate this from the habitat count. `Trim` drops them when
            // there are no habitats, giving for example "2{P} (1 ready)".
            status += string.Format("  {0}{1} ({2} ready)", cell.NumColonists(), "{P}", cell.NumReadyUnits());
        }
        placementText.text = Card.AddIcons(status.Trim());
    }

    public void SetDiscardResource()
    {
        // Any resource whose enum value lies between `Hydrogen`'s and `Metal`'s, both ends
        // included.
        discardResourceType = (ResourceType)Helpers.RandomIntFromRangeInclusive((int)ResourceType.Hydrogen, (int)ResourceType.Metal);
        UpdateDiscardResourceSprite();
    }

    public void UpdateDiscardResourceSprite()
    {
        // The sprite is loaded under the lower-case enum name, such as "hydrogen".
        discardResourceSprite.sprite = Resources.Load<Sprite>(discardResourceType.ToString().ToLower());
    }

    public void MoveSortingLayersForward(bool forward)
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            // Calls must pair: forward then back returns every renderer to its old order.
            spriteRenderer.sortingOrder += forward ? SORTING_STEP : -SORTING_STEP;
        }
    }
}
