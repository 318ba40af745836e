/*
 * Holds the rules and display data for every card type in a card-and-board game, plus a thin
 * instance that wraps a single type for the hand. Nearly everything is static and keyed by
 * CardType. Lookups return titles, colours, sprite names, font sizes, costs, placement sets,
 * habitat counts and military counts. Ability methods apply effects through Player, CardManager,
 * PopupManager and Game state changes. Several static lists act as decks: each is rebuilt and
 * shuffled when empty, and cards are drawn from the front. Card text uses brace tokens such as {P}
 * and {M}, which AddIcons turns into rich-text sprite tags just before display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card in play or in hand. The instance keeps only its type and a description string; all
/// rules are in the static members below, so the same lookups work for board cells, hand cards and
/// previews alike.
/// </summary>
public class Card {
	/// <summary>
	/// descText is assigned twice, so the value that stays is whatever GetHoverText returns. With
	/// its current branches, that is an empty string for every type.
	/// </summary>
	public Card(CardType type)
	{
		descText = "default title";
		descText = GetHoverText(type);
		this.type = type;
	}

    /// <summary>
    /// Clears the explore, player and deep-space decks so the next GetNext call rebuilds each one
    /// from the unlock state of that moment. homeworldCards and scavengesList are not touched here
    /// and keep their contents.
    /// </summary>
    public static void ResetLists()
    {
        exploreCards.Clear();
        playerCards.Clear();
        deepSpaceCards.Clear();
    }

    /// <summary>
    /// Builds the explore deck by walking CardType as integers from JungleWorld up to MAX_EXPLORE
    /// inclusive, so it depends on those enum values being contiguous. The result is always
    /// shuffled.
    /// </summary>
    public static List<CardType> GetAllExploreCards(bool mustBeUnlocked = false)
    {
        List<CardType> list = new List<CardType>();
        for (int i = (int)CardType.JungleWorld; i <= MAX_EXPLORE; i++)
        {
            // When mustBeUnlocked is false, the unlock test is skipped and every value in the
            // range is included.
            if (UnlockManager.IsUnlocked((CardType)i) || !mustBeUnlocked)
            {
                list.Add((CardType)i);
            }
        }
        list.Shuffle();
        return list;
    }

    /// <summary>
    /// Same range walk as the explore deck, running from Novalis to MAX_HOMEWORLD inclusive.
    /// Shuffling is optional here so callers can get the list in enum order, for example for
    /// display.
    /// </summary>
    public static List<CardType> GetAllHomeworlds(bool mustBeUnlocked, bool shuffle = true)
    {
        List<CardType> list = new List<CardType>();
        for (int i = (int)CardType.Novalis; i <= MAX_HOMEWORLD; i++)
        {
            if (UnlockManager.IsUnlocked((CardType)i) || !mustBeUnlocked)
            {
                list.Add((CardType)i);
            }
        }
        if (shuffle)
        {
            list.Shuffle();
        }
        return list;
    }

    /// <summary>
    /// Builds the player deck from the WarriorCommune..MAX_PLAYER range. It then drops
    /// MirrorAnomaly, appends InfestedColony on its own unlock test, and in IzuMode replaces the
    /// whole result with the weekly set.
    /// </summary>
    public static List<CardType> GetAllPlayerCards(bool mustBeUnlocked, bool shuffle = true, bool overrideIzu = false)
    {
        List<CardType> list = new List<CardType>();
        for (int i = (int)CardType.WarriorCommune; i <= MAX_PLAYER; i++)
        {
            if (UnlockManager.IsUnlocked((CardType)i) || !mustBeUnlocked)
            {
                list.Add((CardType)i);
            }
        }
        // List.Remove drops only the first occurrence, which is enough because the range loop adds
        // each enum value at most once.
        if (list.Contains(CardType.MirrorAnomaly))
        {
            list.Remove(CardType.MirrorAnomaly);
        }
        // InfestedColony is added by its own check, separate from the range loop, under the same
        // rule: unlocked, or unlocks not required.
        if (UnlockManager.IsUnlocked(CardType.InfestedColony) || !mustBeUnlocked)
        {
            list.Add(CardType.InfestedColony);
        }
        // In IzuMode, the unlock filtering above is thrown away and the deck becomes exactly
        // RaceManager's weekly cards. overrideIzu=true keeps the normal list instead. Shuffling
        // happens afterwards, so the weekly set is shuffled too.
        if (Game.gameMode == GameMode.IzuMode && !overrideIzu)
        {
            list.Clear();
            list.AddRange(RaceManager.GetWeeklyPlayerCards());
        }
        if (shuffle)
        {
            list.Shuffle();
        }
        return list;
    }

    /// <summary>
    /// Deep-space deck from AlienRuins to MAX_DEEP_SPACE inclusive, always shuffled.
    /// </summary>
    public static List<CardType> GetAllDeepSpaceCards(bool mustBeUnlocked)
    {
        List<CardType> list = new List<CardType>();
        for (int i = (int)CardType.AlienRuins; i <= MAX_DEEP_SPACE; i++)
        {
            if (UnlockManager.IsUnlocked((CardType)i) || !mustBeUnlocked)
            {
                list.Add((CardType)i);
            }
        }
        list.Shuffle();
        return list;
    }
    
    /// <summary>
    /// Draws the next explore card. It rebuilds the deck when empty, promotes the showcase card,
    /// and returns CardType.None if the deck is still empty after a rebuild (for example, nothing
    /// unlocked and mustBeUnlocked true).
    /// </summary>
    public static CardType GetNextExploreCard(bool mustBeUnlocked = true)
    {
        if (exploreCards.Count < 1)
        {
            exploreCards = GetAllExploreCards(mustBeUnlocked);
        }
        // Showcase handling: if the deck holds the card returned by GetShowcaseCard(false), that
        // entry is removed and the value from GetShowcaseCard(true) is put at index 0, so it is
        // the very next draw.
        if (exploreCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            exploreCards.Remove(UnlockManager.GetShowcaseCard(false));
            exploreCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }
        // Checked after the rebuild because GetAllExploreCards can itself return an empty list.
        if (exploreCards.Count < 1)
        {
            return CardType.None;
        }
        // Draws from the front and removes, so consecutive calls walk the shuffled deck in order
        // until it empties and is rebuilt.
        CardType result = exploreCards.First();
        exploreCards.RemoveAt(0);
        return result;
    }

    /// <summary>
    /// Draws the next player card. With remove=false it only peeks at the front card, so a later
    /// call returns the same card.
    /// </summary>
    public static CardType GetNextPlayerCard(bool remove = true, bool mustBeUnlocked = true)
    {
        if (playerCards.Count < 1)
        {
            playerCards = GetAllPlayerCards(mustBeUnlocked, true, false);
        }
        if (playerCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            playerCards.Remove(UnlockManager.GetShowcaseCard(false));
            playerCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }
        // ArtificialWorld is stripped from the deck on every call, before the card is taken, so it
        // is not returned from the deck built on the first refill above.
        if (playerCards.Contains(CardType.ArtificialWorld))
        {
            playerCards.Remove(CardType.ArtificialWorld);
        }
        // If stripping left the deck empty, it is rebuilt once more and used as is, without the
        // showcase and ArtificialWorld steps. An empty rebuild makes the index below throw
        // ArgumentOutOfRangeException.
        if (playerCards.Count < 1)
        {
            playerCards = GetAllPlayerCards(mustBeUnlocked, true, false);
        }
        CardType result = playerCards[0];
        if (remove)
        {
            playerCards.RemoveAt(0);
        }
        return result;
    }

    /// <summary>
    /// Deep-space counterpart of GetNextPlayerCard without any empty guard after the rebuild: if no
    /// deep-space card qualifies, First() throws InvalidOperationException.
    /// </summary>
    public static CardType GetNextDeepSpaceCard(bool remove = true, bool mustBeUnlocked = true)
    {
        if (deepSpaceCards.Count < 1)
        {
            deepSpaceCards = GetAllDeepSpaceCards(mustBeUnlocked);
        }
        if (deepSpaceCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            deepSpaceCards.Remove(UnlockManager.GetShowcaseCard(false));
            deepSpaceCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }
        CardType result = deepSpaceCards.First();
        if (remove)
        {
            deepSpaceCards.RemoveAt(0);
        }
        return result;
    }

    /// <summary>
    /// Draws a homeworld for Game.currentRace. Entries that are not in that race's homeworld list
    /// are pruned first, so switching races never yields another race's homeworld from leftovers.
    /// </summary>
    internal static CardType GetNextHomeworld(bool remove = true, bool mustBeUnlocked = true, bool shuffle = false)
    {
        homeworldCards.RemoveAll(x => !RaceManager.GetAllHomeworldsForRace(Game.currentRace).Contains(x));
        // The deck is rebuilt when it is empty, and also whenever the showcase card is among the
        // unlocked homeworlds. That second test builds and shuffles a fresh list just to check
        // membership.
        if (homeworldCards.Count < 1 || GetAllHomeworlds(true, true).Contains(UnlockManager.GetShowcaseCard(false)))
        {
            homeworldCards = RaceManager.GetAllHomeworldsForRace(Game.currentRace);
        }
        if (homeworldCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            homeworldCards.Remove(UnlockManager.GetShowcaseCard(false));
            homeworldCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }
        // Shuffling comes after the showcase promotion, so with shuffle=true the promoted card is
        // no longer guaranteed to be first.
        if (shuffle)
        {
            homeworldCards.Shuffle();
        }
        // First() throws InvalidOperationException if the race has no homeworlds.
        CardType result = homeworldCards.First();
        if (remove)
        {
            homeworldCards.RemoveAt(0);
        }
        return result;
    }

	/// <summary>
	/// Entry point when a hand card is played. It marks the play as rewindable on CardManager, then
	/// switches input to the casting state, where the target is chosen.
	/// </summary>
	public void Play()
	{
		CardManager.Instance.canRewindCard = true;
		StartCastCard();
	}

	/// <summary>
	/// Only changes Game's input state; the actual placement is handled by whatever reacts to
	/// InputState.CastingCard.
	/// </summary>
	public void StartCastCard()
	{
		Game.Instance.GoToState(InputState.CastingCard);
	}

    internal string GetDescriptionText()
    {
        return descText;
    }

    /// <summary>
    /// Offers a choice between two actions through a two-button popup using the "PopupTwoButtons"
    /// layout. The popup receives both delegates along with their button labels.
    /// </summary>
    private void Or(Action one, Action two, string nameOne, string nameTwo)
    {
        PopupManager.Instance.ShowPopupTwoButtons("Which action would you like to take?", nameOne, one, nameTwo, two, "PopupTwoButtons");
    }

    /// <summary>
    /// Both branches leave the result empty, so every type currently gets an empty string.
    /// </summary>
    public static string GetHoverText(CardType type)
    {
        string result = string.Empty;
        if (type == CardType.Novalis)
        {
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }
    
    /// <summary>
    /// Returns the cost with icons, or an empty string when the cost has nothing to pay. Each
    /// GetCost call builds a new Cost, so calling it twice is harmless.
    /// </summary>
    public static string CostText(CardType type)
    {
        if (Card.GetCost(type).HasCost())
        {
            return Card.AddIcons((Card.GetCost(type)).CostString());
        }
        return string.Empty;
    }

    /// <summary>
    /// Produces the placement line for a card from its buildable set. Example: MiningColony's set
    /// is {RockWorld}, so it returns BuildableTypeString(RockWorld) = "- Rock World -". Types that
    /// fall to the default set {None} get an empty string through BuildableTypeString.
    /// </summary>
    internal static string PlacementText(CardType type)
    {
        List<CardType> buildableCardTypes = GetBuildableCardTypes(type);
        if (buildableCardTypes.Count == 1)
        {
            return BuildableTypeString(buildableCardTypes[0]);
        }
        // TerraformWorld has the six-entry set, so it is tested before the set checks below;
        // otherwise it would be labelled "- Any World -".
        if (type == CardType.TerraformWorld)
        {
            return AddIcons("-Any Non-{D}  World-");
        }
        // Matches the five-entry set returned for Metropolis-style cards, which has no GasWorld
        // entry.
        if (buildableCardTypes.Count == 5 && buildableCardTypes.Contains(CardType.RockWorld) && buildableCardTypes.Contains(CardType.RockWorld) && buildableCardTypes.Contains(CardType.WaterWorld) && buildableCardTypes.Contains(CardType.ArtificialWorld) && buildableCardTypes.Contains(CardType.DevelopedWorld))
        {
            return "- Non-Gas World -";
        }
        // Matches the six-entry set, which includes GasWorld.
        if (buildableCardTypes.Count == 6 && buildableCardTypes.Contains(CardType.RockWorld) && buildableCardTypes.Contains(CardType.RockWorld) && buildableCardTypes.Contains(CardType.WaterWorld) && buildableCardTypes.Contains(CardType.GasWorld) && buildableCardTypes.Contains(CardType.ArtificialWorld) && buildableCardTypes.Contains(CardType.DevelopedWorld))
        {
            return "- Any World -";
        }
        return string.Empty;
    }

    /// <summary>
    /// Turns one buildable type into its label. DevelopedWorld is shown as a stack requirement
    /// rather than a world name, None gives an empty string, and every other type uses its title.
    /// </summary>
    public static string BuildableTypeString(CardType type)
    {
        switch (type)
        {
            case CardType.OpenSpace:
                return "- Open Space -";
            case CardType.DevelopedWorld:
                return "- Stack 3+ -";
            case CardType.None:
                return string.Empty;
        }
        return string.Format("- {0} -", Card.GetTitleText(type));
    }

    /// <summary>
    /// Ability text for the middle of a card. With a cell, cell-dependent counts are filled in;
    /// tokens are then converted to sprite tags.
    /// </summary>
    public static string GetMiddleText(CardType type, RectCell cell = null)
    {
        return Card.AddIcons(Card.GetMiddleTextInternal(type, cell));
    }

    /// <summary>
    /// Combines the card's military strength with its passive text. Example: OldWarOutpost on a
    /// cell with 2 settlers and no bonus gives GetNumMilitary = 3, so the text is "3 {A}\n+1{A} per
    /// settler" before icon conversion. The newline is inserted only when both parts are non-empty.
    /// </summary>
    internal static string GetPassiveText(CardType type, RectCell cell = null)
    {
        string text = string.Empty;
        if (Card.GetNumMilitary(type, cell) > 0)
        {
            text = text + Card.GetNumMilitary(type, cell).ToString() + " {A}";
        }
        if (text != string.Empty && Card.GetPassiveTextInternal(type, cell) != string.Empty)
        {
            text += "\n";
        }
        text += Card.GetPassiveTextInternal(type, cell);
        return Card.AddIcons(text);
    }

    /// <summary>
    /// Replaces each brace token with a sprite tag from the "icons" sprite set. Tokens not listed,
    /// such as {0}, are left untouched. That is why several callers run AddIcons on a format string
    /// before string.Format fills in the number.
    /// </summary>
    public static string AddIcons(string input)
    {
        input = input.Replace("{P}", "<sprite=\"icons\" name=person>");
        input = input.Replace("{M}", "<sprite=\"icons\" name=metal>");
        input = input.Replace("{>}", "<sprite=\"icons\" name=arrow>");
        input = input.Replace("{H}", "<sprite=\"icons\" name=hydrogen>");
        input = input.Replace("{O}", "<sprite=\"icons\" name=oxygen>");
        input = input.Replace("{D}", "<sprite=\"icons\" name=habitat>");
        input = input.Replace("{C}", "<sprite=\"icons\" name=card>");
        input = input.Replace("{A}", "<sprite=\"icons\" name=attack>");
        input = input.Replace("{N}", "<sprite=\"icons\" name=none>");
        input = input.Replace("{T}", "<sprite=\"icons\" name=trophy>");
        return input;
    }

    /// <summary>
    /// True when any buildable type's enum name contains "World". OpenSpace-only cards and the
    /// default {None} set give false, while ArtificialWorld and DevelopedWorld count as worlds.
    /// </summary>
    public static bool BuiltOnWorld(CardType type)
    {
        List<CardType> buildableCardTypes = GetBuildableCardTypes(type);
        foreach (CardType buildableType in buildableCardTypes)
        {
            if (buildableType.ToString().Contains("World"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Card background colour, chosen by foundation category so that every card on, say, a Rock
    /// World shares the rock colour. Categories without a case, such as ShiftingVista or
    /// ArtificialWorld, fall back to the same grey as OpenSpace.
    /// </summary>
    public static Color GetBackgroundColor(CardType type)
    {
        switch (GetFoundationCategory(type))
        {
            case CardType.JungleWorld:
                return Helpers.HexToColor("0F965564");
            case CardType.WaterWorld:
                return Helpers.HexToColor("5C60B664");
            case CardType.DevelopedWorld:
                return Helpers.HexToColor("64288764");
            case CardType.RockWorld:
                return Helpers.HexToColor("735E4764");
            case CardType.GasWorld:
                return Helpers.HexToColor("A54B3D64");
            case CardType.OpenSpace:
            case CardType.ResourceCard:
                return Helpers.Color255(100, 100, 100, 100);
        }
        return Helpers.Color255(100, 100, 100, 100);
    }

    /// <summary>
    /// Developed and Rock categories get their own sprite tint; every other category reuses the
    /// title background colour.
    /// </summary>
    public static Color GetPlanetSpriteColor(CardType type)
    {
        if (GetFoundationCategory(type) == CardType.DevelopedWorld)
        {
            return Helpers.HexToColor("5D247F64");
        }
        if (GetFoundationCategory(type) == CardType.RockWorld)
        {
            return Helpers.HexToColor("65413464");
        }
        return GetTitleBackgroundColor(type);
    }

    /// <summary>
    /// Same category mapping as the background with darker values. The fallback grey here (72)
    /// differs from the OpenSpace/ResourceCard grey (100).
    /// </summary>
    public static Color GetTitleBackgroundColor(CardType type)
    {
        switch (GetFoundationCategory(type))
        {
            case CardType.JungleWorld:
                return Helpers.HexToColor("005D3064");
            case CardType.WaterWorld:
                return Helpers.HexToColor("0B0F5D64");
            case CardType.DevelopedWorld:
                return Helpers.HexToColor("3A055964");
            case CardType.RockWorld:
                return Helpers.HexToColor("41221764");
            case CardType.GasWorld:
                return Helpers.HexToColor("85362A64");
            case CardType.OpenSpace:
            case CardType.ResourceCard:
                return Helpers.Color255(100, 100, 100, 100);
        }
        return Helpers.Color255(72, 72, 72, 100);
    }

	/// <summary>
	/// Military strength is the type's base value plus the cell's bonusMilitary, which
	/// WarriorCommune and TempleOfMight raise by 2 per use in DoAbility. Without a cell, only the
	/// base value is returned.
	/// </summary>
	public static int GetNumMilitary(CardType type, RectCell cell = null)
	{
		return GetNumMilitaryInternal(type, cell) + (cell != null ? cell.bonusMilitary : 0);
	}

	/// <summary>
	/// The small parameterless gain methods below exist so they can be passed as Action callbacks
	/// to the popup buttons in DoAbility.
	/// </summary>
	public static void GainThreeHydrogen()
	{
		Player.Instance.GainResource(ResourceType.Hydrogen, 3, false, default(Vector3), false);
	}

	public static void GainThreeOxygen()
	{
		Player.Instance.GainResource(ResourceType.Oxygen, 3, false, default(Vector3), false);
	}

	public static void GainTwoHydrogen()
	{
		Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
	}

	public static void GainTwoOxygen()
	{
		Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
	}

	/// <summary>
	/// Passes CardType.None, where other draw calls in this class pass a specific type chosen by
	/// RaceManager.
	/// </summary>
	public static void DrawCard()
	{
		CardManager.Instance.DrawCard(CardType.None, 7, false);
	}

	public static void GainOneMetal()
	{
		Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
	}

	/// <summary>
	/// Spawns on the static lastActivatedCell rather than a parameter, so that field must refer to
	/// the intended cell when a popup callback runs. If it is null, this throws.
	/// </summary>
	public static void SpawnColonist()
	{
		lastActivatedCell.SpawnColonists(1, true, false);
	}

	/// <summary>
	/// Display title, spread over several switches that are checked in order. Types with no case
	/// fall through to the enum name, so Novalis and Sirius show as "Novalis" and "Sirius". Some
	/// titles differ from the enum name: MindWorms shows as "Brain Worms", and upgraded variants
	/// such as Novalis2 show the base name.
	/// </summary>
	public static string GetTitleText(CardType type)
	{
		switch (type)
		{
		case CardType.WarriorCommune:
			return "Warrior Commune";
		case CardType.WatchfulHermit:
			return "Watchful Hermit";
		case CardType.FuelDepot:
			return "Fuel Depot";
		case CardType.ScienceFacility:
			return "Science Facility";
		case CardType.DefenseStation:
			return "Defense Station";
		case CardType.OrbitalLab:
			return "Orbital Lab";
		case CardType.BubblePods:
			return "Bubble Pods";
		case CardType.MilitarySettlement:
			return "Military Settlement";
		case CardType.PropulsionGelPlant:
			return "Propulsion Gel Plant";
		case CardType.ArtificialWorld:
			return "Artificial World";
		case CardType.HuntingColony:
			return "Hunting Colony";
		case CardType.MiningColony:
			return "Mining Colony";
		case CardType.UnderwaterColony:
			return "Underwater Colony";
		case CardType.IncubationChamber:
			return "Incubation Chamber";
		case CardType.DesertedHabitats:
			return "Deserted Habitats";
		case CardType.AlienRuins:
			return "Alien Ruins";
		case CardType.AlienCloningCenter:
			return "Alien Cloning Center";
		case CardType.DerelictStarship:
			return "Derelict Starship";
		case CardType.InfestedColony:
			return "Infested Colony";
		case CardType.AsteroidRefinery:
			return "Asteroid Refinery";
		case CardType.ProcessingFacility:
			return "Processing Facility";
		case CardType.MutationRange:
			return "Mutation Range";
		case CardType.IndustrialMine:
			return "Industrial Mine";
		case CardType.DeploymentCenter:
			return "Deployment Center";
		case CardType.GenesisVats:
			return "Genesis Vats";
		case CardType.NovaGate:
			return "Nova Gate";
		case CardType.UnderseaStation:
			return "Undersea Station";
		case CardType.FissionReactor:
			return "Fission Reactor";
		case CardType.IsolationPod:
			return "Isolation Pod";
		case CardType.MindWorms:
			return "Brain Worms";
		case CardType.SentientFungus:
			return "Sentient Fungus";
		case CardType.ProtoFormids:
			return "Proto-Formids";
		case CardType.ArazoaOutpost:
			return "Arazoa Outpost";
		case CardType.ParticleSampler:
			return "Particle Sampler";
		case CardType.FusionDriveCenter:
			return "Fusion Drive Center";
		case CardType.ArazoaArchives:
			return "Arazoa Archives";
		case CardType.MirrorAnomaly:
			return "Mirror Anomaly";
		case CardType.StimTrialDepot:
			return "Stimulant Trial Depot";
		case CardType.ShiftingVista:
			return "Shifting Vista";
		case CardType.StarCantina:
			return "Star Cantina";
		case CardType.StripMine:
			return "Strip Mine";
		case CardType.HabitatFactory:
			return "Habitat Factory";
		case CardType.OldWarOutpost:
			return "Old-War Outpost";
		}
		switch (type)
		{
		case CardType.JungleWorld:
			return "Jungle World";
		case CardType.WaterWorld:
			return "Water World";
		case CardType.RockWorld:
			return "Rock World";
		case CardType.GasWorld:
			return "Gas World";
		case CardType.TempleOfDiscovery:
			return "Temple of Discovery";
		case CardType.TempleOfLife:
			return "Temple of Life";
		case CardType.TempleOfKnowledge:
			return "Temple of Knowledge";
		case CardType.TempleOfMight:
			return "Temple of Might";
		case CardType.JiShrine:
			return "Ji Shrine";
		case CardType.HuShrine:
			return "Hu Shrine";
		case CardType.TaoShrine:
			return "Tao Shrine";
		case CardType.IonCannon:
			return "Ion Cannon";
		case CardType.GalacticLibrary:
			return "Galactic Library";
		case CardType.UtopiaColony:
			return "Utopia Colony";
		case CardType.CarefulScrapbots:
			return "Careful Scrapbots";
		case CardType.DecrepitBoostDepot:
			return "Decrepit Boost Depot";
		case CardType.DiligenceTribunal:
			return "Diligence Tribunal";
		case CardType.NomadicTribe:
			return "Nomadic Tribe";
		case CardType.YinShrine:
			return "Yin Shrine";
		case CardType.HydrogenNusery:
			return "Hydrogen Nursery";
		}
		// Upgraded variants created by DoAbility (Novalis2, Carthagos2) and the restored habitats
		// keep a readable title here.
		switch (type)
		{
		case CardType.DesertedHabitats2:
			return "Restored Habitats";
		case CardType.Novalis2:
			return "Novalis";
		case CardType.Carthagos2:
			return "Carthagos";
		case CardType.HiveTower:
			return "Hive Tower";
		case CardType.CloudCity:
			return "Cloud City";
		case CardType.BioPlatform:
			return "Bio-Platform";
		case CardType.SchematicDatabase:
			return "Schematic Database";
		case CardType.MatterCollector:
			return "Matter Collector";
		case CardType.SensitiveServerFarm:
			return "Sensitive Server Farm";
		}
		// OpenSpace has no title, and None shows "New Card"; the default case makes any unlisted
		// type show its enum name.
		switch (type)
		{
		case CardType.ResourceCard:
			return "Resources";
		case CardType.OpenSpace:
			return string.Empty;
		case CardType.Carthagos:
			return "Carthagos";
		case CardType.ColonyShip:
			return "Colony Ship";
		case CardType.None:
			return "New Card";
		case CardType.TerraformWorld:
			return "Terraform World";
		case CardType.YangTi:
			return "Yang'ti";
		default:
			return type.ToString();
		}
	}

	/// <summary>
	/// Maps a card to the world category it belongs to. This category drives colours, planet
	/// sprites and the board counts in GetNumHousesInternal, such as counting Rock-category cells
	/// for TaoShrine. Base worlds map to themselves.
	/// </summary>
	public static CardType GetFoundationCategory(CardType type)
	{
		switch (type)
		{
        case CardType.Metropolis:
        case CardType.ScienceFacility:
        case CardType.BubblePods:
        case CardType.MilitarySettlement:
        case CardType.AsteroidRefinery:
        case CardType.ProcessingFacility:
        case CardType.HabitatFactory:
        case CardType.MirrorAnomaly:
        case CardType.DevelopedWorld:
			return CardType.DevelopedWorld;
        case CardType.WatchfulHermit:
        case CardType.MiningColony:
        case CardType.IndustrialMine:
        case CardType.FissionReactor:
        case CardType.ProtoFormids:
        case CardType.StripMine:
        case CardType.OldWarOutpost:
        case CardType.JiShrine:
        case CardType.IonCannon:
        case CardType.CarefulScrapbots:
        case CardType.NomadicTribe:
        case CardType.Formicary:
        case CardType.Tarova:
        case CardType.DesertedHabitats:
        case CardType.DesertedHabitats2:
        case CardType.RockWorld:
			return CardType.RockWorld;
        case CardType.FuelDepot:
        case CardType.IncubationChamber:
        case CardType.DeploymentCenter:
        case CardType.IsolationPod:
        case CardType.ParticleSampler:
        case CardType.FusionDriveCenter:
        case CardType.TaoShrine:
        case CardType.HydrogenNusery:
        case CardType.DecrepitBoostDepot:
        case CardType.Kuldar:
        case CardType.NovaGate:
        case CardType.GasWorld:
			return CardType.GasWorld;
        case CardType.DefenseStation:
        case CardType.OrbitalLab:
        case CardType.Waystation:
        case CardType.StarBase:
        case CardType.Wormhole:
        case CardType.StarCantina:
        case CardType.Origin:
        case CardType.DerelictStarship:
        case CardType.SchematicDatabase:
        case CardType.MatterCollector:
        case CardType.SensitiveServerFarm:
        case CardType.OpenSpace:
            return CardType.OpenSpace;
        case CardType.HuntingColony:
        case CardType.WarriorCommune:
        case CardType.MutationRange:
        case CardType.Barracks:
        case CardType.SentientFungus:
        case CardType.Arboretum:
        case CardType.Reptilius:
        case CardType.AlienCloningCenter:
        case CardType.TempleOfDiscovery:
        case CardType.TempleOfLife:
        case CardType.TempleOfKnowledge:
        case CardType.TempleOfMight:
        case CardType.HuShrine:
        case CardType.GalacticLibrary:
        case CardType.BioPlatform:
        case CardType.JungleWorld:
			return CardType.JungleWorld;
        case CardType.UnderwaterColony:
        case CardType.PropulsionGelPlant:
        case CardType.GenesisVats:
        case CardType.UnderseaStation:
        case CardType.ArazoaOutpost:
        case CardType.ArazoaArchives:
        case CardType.StimTrialDepot:
        case CardType.YangTi:
        case CardType.MindWorms:
        case CardType.YinShrine:
        case CardType.UtopiaColony:
        case CardType.DiligenceTribunal:
        case CardType.WaterWorld:
			return CardType.WaterWorld;
        case CardType.ShiftingVista:
			return CardType.ShiftingVista;
        // Homeworlds, their upgraded forms, AlienRuins, InfestedColony, HiveTower, CloudCity and
        // TerraformWorld all share the DevelopedWorld category, as the first group does.
        case CardType.Novalis:
        case CardType.Carthagos:
        case CardType.Sirius:
        case CardType.Minos:
        case CardType.AlienRuins:
        case CardType.InfestedColony:
        case CardType.HiveTower:
        case CardType.CloudCity:
        case CardType.Novalis2:
        case CardType.Carthagos2:
        case CardType.TerraformWorld:
			return CardType.DevelopedWorld;
		// Any type without a case is its own category, for example ArtificialWorld, ResourceCard
		// and None.
		default:
			return type;
		}
	}

	/// <summary>
	/// Returns the types a card may be placed on. Each call builds a new list, so callers may
	/// change the result freely. The four base worlds and the space stations are placed on
	/// OpenSpace. Cards with no case get {None}, which PlacementText shows as an empty line.
	/// </summary>
	public static List<CardType> GetBuildableCardTypes(CardType type)
	{
		switch (type)
		{
        case CardType.Metropolis:
        case CardType.ScienceFacility:
        case CardType.MilitarySettlement:
        case CardType.ProcessingFacility:
        case CardType.HabitatFactory:
        case CardType.InfestedColony:
			return new List<CardType>
			{
                CardType.RockWorld,
                CardType.JungleWorld,
                CardType.WaterWorld,
                CardType.ArtificialWorld,
                CardType.DevelopedWorld
			};
        case CardType.DefenseStation:
        case CardType.OrbitalLab:
        case CardType.StarBase:
        case CardType.ArtificialWorld:
        case CardType.Waystation:
        case CardType.Wormhole:
        case CardType.StarCantina:
        case CardType.DerelictStarship:
        case CardType.ShiftingVista:
        case CardType.SchematicDatabase:
        case CardType.MatterCollector:
        case CardType.SensitiveServerFarm:
        case CardType.JungleWorld:
        case CardType.WaterWorld:
        case CardType.RockWorld:
        case CardType.GasWorld:
			return new List<CardType>
			{
				CardType.OpenSpace
			};
        case CardType.UnderwaterColony:
        case CardType.PropulsionGelPlant:
        case CardType.GenesisVats:
        case CardType.UnderseaStation:
        case CardType.ArazoaOutpost:
        case CardType.ArazoaArchives:
        case CardType.StimTrialDepot:
        case CardType.YinShrine:
        case CardType.UtopiaColony:
        case CardType.DiligenceTribunal:
        case CardType.MindWorms:
			return new List<CardType> {
				CardType.WaterWorld
			};
        case CardType.Barracks:
        case CardType.HuntingColony:
        case CardType.WarriorCommune:
        case CardType.MutationRange:
        case CardType.SentientFungus:
        case CardType.Arboretum:
        case CardType.TempleOfDiscovery:
        case CardType.TempleOfLife:
        case CardType.TempleOfKnowledge:
        case CardType.TempleOfMight:
        case CardType.HuShrine:
        case CardType.GalacticLibrary:
			return new List<CardType> {
				CardType.JungleWorld
			};
        case CardType.WatchfulHermit:
        case CardType.MiningColony:
        case CardType.IndustrialMine:
        case CardType.FissionReactor:
        case CardType.ProtoFormids:
        case CardType.StripMine:
        case CardType.OldWarOutpost:
        case CardType.JiShrine:
        case CardType.IonCannon:
        case CardType.CarefulScrapbots:
        case CardType.NomadicTribe:
			return new List<CardType>
			{
				CardType.RockWorld
			};
        case CardType.TaoShrine:
        case CardType.FuelDepot:
        case CardType.IncubationChamber:
        case CardType.DeploymentCenter:
        case CardType.IsolationPod:
        case CardType.ParticleSampler:
        case CardType.FusionDriveCenter:
        case CardType.HydrogenNusery:
        case CardType.DecrepitBoostDepot:
			return new List<CardType>
			{
				CardType.GasWorld
			};
        // CloudCity and BioPlatform need an existing developed stack; BuildableTypeString shows
        // this as "Stack 3+".
        case CardType.CloudCity:
        case CardType.BioPlatform:
			return new List<CardType>
			{
                CardType.DevelopedWorld
			};
        case CardType.BubblePods:
        case CardType.AsteroidRefinery:
        case CardType.MirrorAnomaly:
        case CardType.HiveTower:
		case CardType.TerraformWorld:
			return new List<CardType>
			{
                CardType.RockWorld,
                CardType.JungleWorld,
                CardType.WaterWorld,
                CardType.GasWorld,
                CardType.ArtificialWorld,
                CardType.DevelopedWorld
            };
		default:
			return new List<CardType>
			{
				CardType.None
			};
		}
	}

    
    /// <summary>
    /// Sprite name for the card's picture, found in three stages: specific buildings first, then a
    /// few special types, then a planet chosen by foundation category. Example: MiningColony has no
    /// case, its category is RockWorld, so it gets "eclipse". Developed or OpenSpace cards without
    /// an entry get an empty string.
    /// </summary>
    public static string GetPlanetSpriteName(CardType type)
	{
		switch (type)
		{
		case CardType.IncubationChamber:
			return "cryo-chamber";
        case CardType.AsteroidRefinery:
		case CardType.ProcessingFacility:
			return "power-generator";
		case CardType.ScienceFacility:
			return "observatory";
		case CardType.OrbitalLab:
			return "sattelite";
        case CardType.DefenseStation:
        case CardType.StarBase:
        case CardType.Waystation:
			return "defense-satellite";
		case CardType.MilitarySettlement:
			return "barracks";
		case CardType.Metropolis:
			return "modern-city";
		case CardType.BubblePods:
			return "habitat-dome";
		case CardType.TempleOfDiscovery:
        case CardType.TempleOfLife:
        case CardType.TempleOfKnowledge:
        case CardType.TempleOfMight:
			return "greek-temple";
        case CardType.TaoShrine:
        case CardType.JiShrine:
        case CardType.HuShrine:
        case CardType.YinShrine:
			return "pagoda";
		case CardType.Wormhole:
			return "vortex";
		case CardType.FusionDriveCenter:
			return "ship2";
		case CardType.ArtificialWorld:
			return "digital-trace";
		case CardType.MirrorAnomaly:
			return "acid-blob";
		case CardType.StimTrialDepot:
			return "syringe";
		case CardType.StarCantina:
			return "poison-bottle";
		case CardType.HabitatFactory:
			return "factory";
        case CardType.SensitiveServerFarm:
			return "processor";
		case CardType.SchematicDatabase:
			return "computing";
		case CardType.MatterCollector:
			return "mechanical-arm";
		default:
            switch (type)
            {
                case CardType.Locked:
                case CardType.None:
                    return "question";
                case CardType.HiveTower:
                    return "tv-tower";
                case CardType.CloudCity:
                    return "fluffy-trefoil";
                case CardType.HydrogenNusery:
                    return "cryo-chamber";
                case CardType.InfestedColony:
                    return "alien-skull";
                case CardType.TerraformWorld:
                    return "big-gear";
                case CardType.ColonyShip:
                    return "lunar-module";
                case CardType.Origin:
                    return "cyber-eye";
            }
            switch (Card.GetFoundationCategory(type))
			{
				case CardType.GasWorld:
					return "jupiter";
				case CardType.WaterWorld:
					return "earth-asia-oceania";
				case CardType.JungleWorld:
					return "world";
				case CardType.RockWorld:
					return "eclipse";
				default:
					return string.Empty;
			}
		}
	}

	/// <summary>
	/// Title font size. Longer titles get smaller sizes, for example 16 for "Sensitive Server
	/// Farm"; every unlisted type uses 24.
	/// </summary>
	public static int GetTitleFontSize(CardType type)
	{
		switch (type)
		{
		case CardType.WatchfulHermit:
		case CardType.DefenseStation:
        case CardType.MutationRange:
        case CardType.IndustrialMine:
        case CardType.GenesisVats:
        case CardType.NomadicTribe:
        case CardType.UtopiaColony:
        case CardType.TerraformWorld:
        case CardType.HiveTower:
			return 21;
        case CardType.OrbitalLab:
        case CardType.ArtificialWorld:
        case CardType.MiningColony:
        case CardType.HuntingColony:
        case CardType.UnderseaStation:
        case CardType.FissionReactor:
        case CardType.IsolationPod:
        case CardType.ProtoFormids:
        case CardType.ArazoaOutpost:
        case CardType.ParticleSampler:
        case CardType.ArazoaArchives:
        case CardType.MirrorAnomaly:
        case CardType.HabitatFactory:
        case CardType.DerelictStarship:
        case CardType.InfestedColony:
        case CardType.GalacticLibrary:
			return 20;
        case CardType.ScienceFacility:
        case CardType.MilitarySettlement:
        case CardType.UnderwaterColony:
        case CardType.IncubationChamber:
        case CardType.WarriorCommune:
        case CardType.PropulsionGelPlant:
        case CardType.AsteroidRefinery:
        case CardType.ProcessingFacility:
        case CardType.DeploymentCenter:
        case CardType.SentientFungus:
        case CardType.FusionDriveCenter:
        case CardType.StimTrialDepot:
        case CardType.OldWarOutpost:
        case CardType.DesertedHabitats:
        case CardType.AlienCloningCenter:
        case CardType.TempleOfDiscovery:
        case CardType.TempleOfLife:
        case CardType.TempleOfKnowledge:
        case CardType.TempleOfMight:
        case CardType.CarefulScrapbots:
        case CardType.DecrepitBoostDepot:
        case CardType.DiligenceTribunal:
        case CardType.HydrogenNusery:
        case CardType.SchematicDatabase:
        case CardType.MatterCollector:
        case CardType.DesertedHabitats2:
			return 17;
        case CardType.SensitiveServerFarm:
			return 16;
		}
		return 24;
	}

	/// <summary>
	/// Passive or triggered rule text. The leading spaces and trailing newlines are part of the
	/// returned strings. A few entries call AddIcons themselves; GetPassiveText converts again,
	/// which changes nothing because no tokens remain.
	/// </summary>
	internal static string GetPassiveTextInternal(CardType type, RectCell cell)
	{
		switch (type)
		{
		case CardType.Waystation:
		case CardType.DeploymentCenter:
        case CardType.GenesisVats:
			return "Free moves off this sector";
		case CardType.PropulsionGelPlant:
			return "Move 2 spaces for 1{H}";
        case CardType.AsteroidRefinery:
			// Without a cell (a hand or preview card), a footnote explains the "*" in the middle
			// text. On the board the middle text shows the real adjacent count, so the footnote is
			// dropped.
			return cell == null ? "*1 Per Adjacent Non-Planet Sector" : string.Empty;
        case CardType.Wormhole:
			return "You can move from Wormhole to your Homeworld or vice versa.\nFree moves off this sector.\n\n";
        case CardType.UnderseaStation:
			return "When you settle here, draw a {C}";
        case CardType.Barracks:
			return "1{A} per settler.";
        case CardType.FissionReactor:
			return "Complete current goal when fully settled";
        case CardType.IsolationPod:
			return "When you settle here, gain 8{H}";
        case CardType.SentientFungus:
			return "       Draw Gas Card + {O}\n\n\n\n\n\n";
        case CardType.ProtoFormids:
			return "       Draw Jungle Card + 2{H}\n\n\n\n\n\n";
        case CardType.ArazoaOutpost:
			return "       Draw Rock Card + {O}\n\n\n\n\n\n";
        case CardType.ParticleSampler:
			return "       Draw Water Card + 2{H}\n\n\n\n\n\n";
        case CardType.FusionDriveCenter:
			return "Free moves off Open Space sectors";
        case CardType.ArazoaArchives:
			return "When you settle here, explore any sector";
        case CardType.MirrorAnomaly:
			return "When this comes into play, activate the card you play it on with {P} , {P}{P}  or {P}{P}{P}\n\n\n";
        case CardType.StimTrialDepot:
			return "When you settle here, refresh all {P}  on target sector";
        case CardType.HabitatFactory:
			return "Must be <5{D}";
        case CardType.StarCantina:
			return "When you settle here, trigger an Event";
        case CardType.Arboretum:
			return AddIcons("Prod: 2{O} per settler\n");
        case CardType.StripMine:
			return "When you settle here, gain 4{M}";
        case CardType.OldWarOutpost:
			return "+1{A} per settler";
		}
		switch (type)
		{
		case CardType.AlienRuins:
			return "Destroy after using second ability";
		case CardType.InfestedColony:
			return "1{D}  per 2{A}";
		case CardType.Formicary:
			return AddIcons("When you upgrade a world, gain {P}\n\n\n\n\n\n\n\n");
		case CardType.NovaGate:
			return "Move any number of spaces off this sector";
		case CardType.Reptilius:
			return "Gain {O} when you explore.\n\nLose all {O} at end of turn.\n\n\n\n\n\n\n\n";
		case CardType.YangTi:
			return "{P} : Change world\n\nO. Space{>} Gas\nGas{>} Rock\nRock{>} Water\nWater{>} Jungle\n\n\n\n\n\n\n\n\n";
		case CardType.HuShrine:
			return "1{A} per Gas World\n 1{D} per Gas World";
		case CardType.JiShrine:
			return "1{O} per Jungle World";
        case CardType.Kuldar:
            return "Gain 2{H} every time you settle.\n\n\n\n\n\n\n\n";
        case CardType.UtopiaColony:
            return "When fully settled, gain 2{H}2{O}2{M}";
		case CardType.IonCannon:
			return "5{A} when fully settled.";
        case CardType.GalacticLibrary:
            return "Gain {C} {O}  when you settle an adjacent sector";
		case CardType.TaoShrine:
			return AddIcons("1{D} per Rock World\nProd: {H} per Rock\n\n");
		case CardType.YinShrine:
			return "Counts as every world type";
		case CardType.MindWorms:
			return "When you settle here, replace your hand with random cards";
		case CardType.Tarova:
			return "\n\n\nExplore: Reroll Scavenge";
		case CardType.NomadicTribe:
			return "When you Settle, Scavenge\n\n(Does not stack)";
		case CardType.DecrepitBoostDepot:
			return "If the current Scavenge has {H}, Move 3 spaces for 1{H}\n\n";
		case CardType.CarefulScrapbots:
			return "\n\nDon't reroll after Scavenge";
        case CardType.ShiftingVista:
            return "Any card can be played on this sector";
        case CardType.Origin:
            return "When you settle here, Destroy a planet.";
        case CardType.HydrogenNusery:
            return "When you settle, gain an exhausted {P}";
        case CardType.DiligenceTribunal:
            return "\nIf fully settled, Scavenging generates +1{O}\n\n\n\n(Max 1 {O})\n\n\n\n\n\n\n\n";
		}
		switch (type)
		{
		case CardType.TempleOfDiscovery:
			return "When this comes into play, unexplore all Open Space sectors\n\n";
		case CardType.TempleOfLife:
			return "Spawn an exhausted {P} when you explore.\n\n\n\n\n\n\n\n";
		case CardType.TempleOfKnowledge:
			return "Draw {C}{C}  when you explore an adjacent sector.\n\n\n\n\n\n\n\n";
		case CardType.SchematicDatabase:
			return AddIcons("        Draw Open Space Card + 1{O}\n\n\n\n\n");
        case CardType.MatterCollector:
            // Same cell-dependent footnote as AsteroidRefinery above.
            return cell == null ? "*1 Per Adjacent Non-Planet Sector\n\n\n" : string.Empty;
        case CardType.SensitiveServerFarm:
			return "10{D} - Number of Non-Gas Worlds";
		}
		switch (type)
		{
		case CardType.HiveTower:
			return "Move 1 space per stack height off this sector\n\n1{A} per stack height\n\n\n\n";
		case CardType.CloudCity:
			return AddIcons("1{D} per stack height");
		}
		switch (type)
		{
        case CardType.OpenSpace:
            return "Open\nSpace\n\n\n\n\n\n\n";
        case CardType.StarBase:
            return "Move 2 spaces for 1{H}";
        case CardType.TerraformWorld:
            return "When this comes into play, transform it into a Non-Gas world\n\n";
		default:
			return string.Empty;
		}

	}

	/// <summary>
	/// Extra explanatory text. Scavenge cards show the current scavenge, read without consuming it;
	/// building it may fill and shuffle scavengesList the first time.
	/// </summary>
	public static string GetAdditionalText(CardType type)
	{
		switch (type)
		{
		case CardType.Origin:
			return AddIcons("Destroy Resources:\n\nGas: 10{H}\nJungle: 8{O}\nRock: 5{M}\nWater: 3{C}");
        case CardType.Tarova:
        case CardType.CarefulScrapbots:
        case CardType.NomadicTribe:
        case CardType.DecrepitBoostDepot:
        case CardType.DiligenceTribunal:
			return string.Format("Scavenge: Gain the resources indicated, then reroll new Scavenge resources. \n\n Current Scavenge:\n({0})", AddIcons(ScavengeString()));
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Font size for the bottom text; unlisted types use 20.
	/// </summary>
	public static int GetBottomFontSize(CardType type)
	{
        switch (type)
        {
            case CardType.AlienRuins:
            case CardType.NovaGate:
                return 20;
            case CardType.FissionReactor:
            case CardType.Origin:
                return 15;
            case CardType.Wormhole:
            case CardType.Tarova:
            case CardType.MindWorms:
                return 18;
        }
        switch (type)
        {
            case CardType.TaoShrine:
                return 18;
            case CardType.OpenSpace:
                return 28;
            case CardType.ResourceCard:
                return 30;
            case CardType.StimTrialDepot:
                return 18;
        }
        return 20;
	}

	/// <summary>
	/// Ability lines before icon conversion; each line shows colonist cost, a colon, then the
	/// reward. Cell-dependent entries use the real number on the board and "*" off it. Example:
	/// AsteroidRefinery on a cell with 2 adjacent non-planet sectors gives "{P} : 2 {M}" with
	/// icons.
	/// </summary>
	public static string GetMiddleTextInternal(CardType type, RectCell cell = null)
	{
		switch (type)
		{
		case CardType.WatchfulHermit:
			return "{P} : {C} {M}\n\n{P}{P} : 2{M}";
		case CardType.FuelDepot:
			return "{P} : 4{H}\n\n{P}{P} : {O}";
		case CardType.ScienceFacility:
			return "{P} : 3{H} or 3{O}\n\n{P}{P} : {M} {C}";
		case CardType.OrbitalLab:
			return "\n{P} : 2{H}  or {P}\n\n{P}{P} : 1{O} {C}";
		case CardType.ArtificialWorld:
			return "\n{P} : {P}  or {C}\n\n{P}{P} : {H} {O}";
		case CardType.MiningColony:
			return "{P} : 2{M}\n\n";
		case CardType.UnderwaterColony:
			return "{P} : 2{O} {H}\n\n";
        case CardType.Waystation:
			return "{P} : {H} {>} {P}";
		case CardType.WarriorCommune:
			return "{P} : 3{O}\n\n{P}{P} :  2{M} {>} 2{A}";
        case CardType.AsteroidRefinery:
			// AddIcons runs on the format string before string.Format so the {0} placeholder
			// survives the token replacement.
			return cell != null ? string.Format(AddIcons("{P} : {0} {M}"), cell.NumAdjacentNonPlanet()) : "{P} : *{M}";
        case CardType.ProcessingFacility:
			return "{P} : {M} {>} 6{H}\n\n{P}{P} : {M} {>} 4{O}";
		case CardType.MutationRange:
			return "{P} : 2{O}\n\n{P}{P} : {P} {O}";
		case CardType.IndustrialMine:
			return "{P} : {H} {C}\n\n{P}{P}{P} : 3{M}";
		case CardType.DeploymentCenter:
			return "{P} : 3{H}";
        case CardType.GenesisVats:
			return "{P} : {P}\n\n{P}{P} : 2{O}{H}";
        case CardType.SentientFungus:
			return "{P} : {P}\n\n{P}{P} :";
        case CardType.ProtoFormids:
			return "{P} : {M} {H}\n\n{P}{P} :";
        case CardType.ArazoaOutpost:
			return "{P} : {C}\n\n{P}{P} :";
        case CardType.ParticleSampler:
			return "{P} : 4{H}\n\n{P}{P} :";
        case CardType.HabitatFactory:
            return "{P} : 2{M} {>} +1{D}\n       to a {D}";
		case CardType.DesertedHabitats:
			return "{P} :  2{M} {>} +2{D}\n        ";
		case CardType.AlienRuins:
			return "\n{P} : 2{H} {C}\n{P}{P} : 4{O}4{M}";
        case CardType.AlienCloningCenter:
            return "{P} : {P}";
		case CardType.CarefulScrapbots:
			return string.Format(AddIcons("         {P} :\n Scavenge\n  {0}"), ScavengeString());
		case CardType.NomadicTribe:
		case CardType.DecrepitBoostDepot:
			// NomadicTribe and DecrepitBoostDepot show the current scavenge unless a Tarova card
			// is on the board.
			return ScavengeStringIfNotTherlunai();
		}
		switch (type)
		{
        case CardType.Novalis:
            return "{P} : 2{M} {>} 3{D}\n        1x";
        case CardType.Carthagos:
            return "{P} : 2{M} {>} 3{A}\n        1x";
        case CardType.Sirius:
            return "{P} : {C}\n\n{P}{P}{P} : {C}{C}";
        case CardType.Minos:
            return "{P} : {P}";
        case CardType.Tarova:
            return string.Format(AddIcons("         {P} :\n Scavenge\n  {0}"), ScavengeString());
        case CardType.Origin:
            return "{P} :  1{M} {>} +1{D}\n        ";
		case CardType.JiShrine:
			// The number comes from the board-wide count of played JungleWorld cards, not from
			// this cell; the cell only decides whether a number or "*" is shown.
			return cell != null ? string.Format(AddIcons("{P} : {0} {O}\n{P}{P} : {M} 2{H}"), Singleton<Board>.Instance.NumCardPlayed(CardType.JungleWorld)) : "{P} : *{O}\n{P}{P} : {M} 2{H}";
		case CardType.YinShrine:
			return "{P} : {H} {O} {M}";
		case CardType.SchematicDatabase:
			return "{P} : {C}\n\n{P}{P} :";
		case CardType.MatterCollector:
			return cell != null ? string.Format(AddIcons("{P} : {0} {H}"), cell.NumAdjacentNonPlanet()) : "{P} : *{H}";
		}
		switch (type)
		{
		case CardType.OpenSpace:
			return string.Empty;
        case CardType.RockWorld:
            // A cell with militaryBlock above zero changes the base world's text. The wording
            // matches the branches DoAbility takes for the same world type and block state.
            return (cell != null && cell.militaryBlock > 0) ? "{P} : {M} {H}" : "{P} : {M} {H}\n\n{P}{P} :  2{M} {H}";
        case CardType.WaterWorld:
            return (cell != null && cell.militaryBlock > 0) ? "{P} : {P}  or {C} \n\n{P}{P} :  2{H} {O}" : "{P} : {C} \n\n{P}{P} :  2{H} {O}";
        case CardType.JungleWorld:
            return (cell != null && cell.militaryBlock > 0) ? "{P} : {P}\n\n{P}{P} : 2{O}" : "{P} : 3{O}\n\n{P}{P} : 2{O}";
        case CardType.GasWorld:
            return "{P} : 4{H}\n\n{P}{P} :  2{H}";
        case CardType.BioPlatform:
			return "{P} : {H} {>} 3{O}";
		case CardType.TempleOfMight:
			return "{P} : 3{O}\n\n{P}{P} : 2{O} {>} 2{A}";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Scavenge-based middle text is longer, so these two types get a smaller font.
	/// </summary>
	public static int GetMiddleFontSize(CardType type)
	{
        if (type == CardType.DecrepitBoostDepot || type == CardType.NomadicTribe)
        {
            return 20;
        }
		return 30;
	}

    /// <summary>
    /// Returns an empty string when a Tarova card has been played; otherwise it returns the current
    /// scavenge in parentheses, with icons.
    /// </summary>
    public static string ScavengeStringIfNotTherlunai()
    {
        if (Board.HasCardPlayedInternal(CardType.Tarova))
        {
            return string.Empty;
        }
        return string.Format(AddIcons("({0})"), ScavengeString());
    }

    /// <summary>
    /// Reads the front scavenge without removing it, so displaying it does not change what the next
    /// Scavenge grants.
    /// </summary>
    public static string ScavengeString()
    {
        return GetCurrentScavenge().ResourceString();
    }

    /// <summary>
    /// True for types whose ability spawns a colonist; numColonists is not consulted. MirrorAnomaly
    /// pairs this with cell.IsFull() to skip a spawn that has no room.
    /// </summary>
    internal static bool ColonistSpawnAbility(CardType cardType, int numColonists)
    {
        switch (cardType)
        {
            case CardType.Minos:
            case CardType.Waystation:
            case CardType.MutationRange:
            case CardType.AlienCloningCenter:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// OpenSpace grants free moves only while a FusionDriveCenter is on the board; every other type
    /// defers to the fixed list in WaystationAbility.
    /// </summary>
    public static bool GivesFreeMoves(CardType cardType)
    {
        if (cardType == CardType.OpenSpace)
        {
            if (Board.Instance.HasCardPlayed(CardType.FusionDriveCenter))
            {
                return true;
            }
        }
        return WaystationAbility(cardType);
    }

    /// <summary>
    /// Types whose own sector always gives free moves off it; this matches the passive text of
    /// Waystation, DeploymentCenter, GenesisVats and Wormhole.
    /// </summary>
    internal static bool WaystationAbility(CardType cardType)
    {
        switch (cardType)
        {
            case CardType.Waystation:
            case CardType.DeploymentCenter:
            case CardType.GenesisVats:
            case CardType.Wormhole:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Play cost. Cost arguments are positional in the order hydrogen, oxygen, metal, card,
    /// colonist; that order can be read from GetProductionAbilityAmount, where FuelDepot's
    /// Cost(1,0,0,0,0) is shown as "Prod: {H}". So Metropolis Cost(0,0,3) costs 3 metal and
    /// DefenseStation Cost(0,1,1) costs 1 oxygen and 1 metal. Unlisted types get Cost(0), which has
    /// nothing to pay.
    /// </summary>
    public static Cost GetCost(CardType type)
    {
        switch (type)
		{
        case CardType.Metropolis:
            return new Cost(0, 0, 3);
        case CardType.ScienceFacility:
            return new Cost(0, 0, 1);
        case CardType.DefenseStation:
            return new Cost(0, 1, 1);
        case CardType.OrbitalLab:
            return new Cost(0, 0, 1);
        case CardType.PropulsionGelPlant:
            return new Cost(0, 0, 1);
        case CardType.StarBase:
            return new Cost(0, 0, 3);
        case CardType.BubblePods:
            return new Cost(0, 0, 1);
        case CardType.MilitarySettlement:
            return new Cost(0, 1, 1);
        case CardType.Waystation:
            return new Cost(0, 0, 1);
        case CardType.IndustrialMine:
            return new Cost(0, 0, 1);
        case CardType.AsteroidRefinery:
            return new Cost(0, 0, 1);
        case CardType.CloudCity:
            return new Cost(1, 0, 2);
        case CardType.UnderseaStation:
            return new Cost(0, 1, 1);
        case CardType.Barracks:
            return new Cost(1, 0, 1);
        case CardType.FissionReactor:
            return new Cost(1, 0, 1);
        case CardType.StimTrialDepot:
            return new Cost(0, 0, 1);
        case CardType.HiveTower:
            return new Cost(0, 0, 2);
        case CardType.StarCantina:
            return new Cost(0, 0, 1);
        case CardType.Arboretum:
            return new Cost(1, 0);
        case CardType.OldWarOutpost:
            return new Cost(0, 0, 1);
        case CardType.InfestedColony:
            return new Cost(0, 0, 3);
        case CardType.UtopiaColony:
            return new Cost(0, 0, 1);
        case CardType.TempleOfMight:
            return new Cost(0, 0, 1);
        }
        return new Cost(0);
    }

    /// <summary>
    /// Decides whether an ability can be used with numColonists colonists, based on the player's
    /// resources at the time of the call. DoAbility spends without checking, so this must be
    /// consulted first, as the MirrorAnomaly path does.
    /// </summary>
    internal static bool CanActivateAbility(CardType type, RectCell cell, int numColonists)
    {
        switch (type)
        {
            case CardType.DefenseStation:
            case CardType.BubblePods:
            case CardType.StarBase:
            case CardType.HuntingColony:
            case CardType.IncubationChamber:
            case CardType.DecrepitBoostDepot:
            case CardType.None:
            case CardType.OpenSpace:
                return false;
            case CardType.JungleWorld:
            case CardType.WaterWorld:
            case CardType.RockWorld:
            case CardType.GasWorld:
            case CardType.YangTi:
                return true;
            case CardType.WarriorCommune:
                // The one-colonist tier is free and the two-colonist tier spends 2 metal. Example:
                // with 2 colonists and 1 metal this is false, while 1 colonist is always allowed.
                return numColonists < 2 || Player.Instance.NumResource(ResourceType.Metal) >= 2;
            case CardType.TempleOfMight:
                return numColonists < 2 || Player.Instance.NumResource(ResourceType.Oxygen) >= 2;
            case CardType.Minos:
            case CardType.Sirius:
                return numColonists >= 1;
            case CardType.AlienCloningCenter:
                // Uses cell directly, so a null cell throws here.
                return !cell.IsFull();
            case CardType.Waystation:
            case CardType.BioPlatform:
                return Player.Instance.NumResource(ResourceType.Hydrogen) >= 1;
            case CardType.Novalis:
            case CardType.Carthagos:
            case CardType.DesertedHabitats:
            case CardType.HabitatFactory:
                return Player.Instance.NumResource(ResourceType.Metal) >= 2;
            case CardType.ProcessingFacility:
			case CardType.Origin:
                return Player.Instance.NumResource(ResourceType.Metal) >= 1;
            default:
			    // Any other type is usable exactly when it has middle text, judged with a null
			    // cell, so cell-dependent entries are judged by their "*" form.
			    return GetMiddleText(type, null).Length > 0;
        }
    }

    /// <summary>
    /// Runs a card's one-time effect at the moment it is placed on cell; types without a case do
    /// nothing.
    /// </summary>
    public static void DoComesIntoPlayAbility(CardType cardType, RectCell cell)
    {
        switch (cardType)
            {
            // Offers the three non-gas worlds, as TerraformWorld's passive text says. The chosen
            // delegate retypes the cell and refreshes its card object so the new world shows.
            case CardType.TerraformWorld:
                PopupManager.Instance.ShowPopupThreeButtons("Choose a world type.", "Rock World", delegate
                {
                    cell.SetCardType(CardType.RockWorld, null, false);
                    cell.cardObject.UpdateDisplay(cell);
                }, "Water World", delegate
                {
                    cell.SetCardType(CardType.WaterWorld, null, false);
                    cell.cardObject.UpdateDisplay(cell);
                }, "Jungle World", delegate
                {
                    cell.SetCardType(CardType.JungleWorld, null, false);
                    cell.cardObject.UpdateDisplay(cell);
                }, "PopupThreeButtonsSmall", null);
                break;
            // Every OpenSpace cell on the board is set back to None, which the passive text calls
            // unexploring.
            case CardType.TempleOfDiscovery:
                {
                    foreach(RectCell c in Board.Instance.AllCells())
                    {
                        if(c.GetCardType() == CardType.OpenSpace)
                        {
                            c.SetCardType(CardType.None, null, false);
                            // Called with the cell's own current value after the type change.
                            c.SetMilitaryBlock(c.militaryBlock);
                        }
                    }
                }
                break;
            // Shows the card that was under the MirrorAnomaly and lets the player activate that
            // card's ability with one, two or three colonists. choosingCardOption marks the
            // pending choice and is reset to None only inside a button callback.
            case CardType.MirrorAnomaly:
                {
                    Game.Instance.ShowHoveredCard(cell.previousCardType, cell);
                    choosingCardOption = CardType.MirrorAnomaly;
                    PopupManager.Instance.ShowPopupThreeButtons(AddIcons("Activate with {P} , {P}{P} or {P}{P}{P}"), AddIcons("{P}"), delegate
                    {
                        if (CanActivateAbility(cell.previousCardType, cell, 1))
                        {
                            // Skips the ability when the cell is full and the copied type would
                            // spawn a colonist, since there is no room for it; the flag is still
                            // reset.
                            if (!(cell.IsFull() && ColonistSpawnAbility(cell.previousCardType, cell.NumColonists())))
                            {
                                DoAbility(cell.previousCardType, 1, cell);
                            }
                        }
                        choosingCardOption = CardType.None;
                    }, AddIcons("{P}{P}"), delegate
                    {
                        if (CanActivateAbility(cell.previousCardType, cell, 2))
                        {
                            if (!(cell.IsFull() && ColonistSpawnAbility(cell.previousCardType, cell.NumColonists())))
                            {
                                DoAbility(cell.previousCardType, 2, cell);
                            }
                        }
                        choosingCardOption = CardType.None;
                    }, AddIcons("{P}{P}{P}"), delegate
                    {
                        if (CanActivateAbility(cell.previousCardType, cell, 3))
                        {
                            if (!(cell.IsFull() && ColonistSpawnAbility(cell.previousCardType, cell.NumColonists())))
                            {
                                DoAbility(cell.previousCardType, 3, cell);
                            }
                        }
                        choosingCardOption = CardType.None;
                    }, "PopupThreeButtonsSmall", null);
                }
                break;
		}
	}

    /// <summary>
    /// Applies a card's activated ability for unitCount colonists. Tiers are tested from the
    /// highest down, so 3 colonists on a two-tier card give only the two-colonist effect. Example:
    /// WatchfulHermit with 1 colonist draws a card and gains 1 metal; with 2 or more it gains 2
    /// metal. The sound plays even for types with no case.
    /// </summary>
    internal static void DoAbility(CardType cardType, int unitCount, RectCell cell)
    {
		Singleton<SoundManager>.Instance.PlaySound("doo dee");
        switch (cardType)
        {
            case CardType.WatchfulHermit:
				if (unitCount >= 2)
				{
					Player.Instance.GainResource(ResourceType.Metal, 2, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					CardManager.Instance.DrawCard(CardType.None, 7, false);
					Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
				}
				break;
            case CardType.FuelDepot:
				if (unitCount >= 2)
				{
					Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 4, false, default(Vector3), false);
				}
				break;
            case CardType.ScienceFacility:
				if (unitCount >= 2)
				{
					CardManager.Instance.DrawCard(CardType.None, 7, false);
					Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					// The one-colonist tier lets the player pick 3 hydrogen or 3 oxygen; the gain
					// happens later, in the popup callback.
					PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("3{H}"), GainThreeHydrogen, AddIcons("3{O}"), GainThreeOxygen, "PopupTwoButtonsSmall");
				}
				break;
            case CardType.OrbitalLab:
				if (unitCount >= 2)
				{
					Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
					Card.DrawCard();
				}
				else if (unitCount >= 1)
				{
					// The colonist option goes through SpawnColonist, which uses lastActivatedCell
					// rather than this cell.
					PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("2{H}"), GainTwoHydrogen, "PopupTwoButtonsSmall");
				}
				break;
            case CardType.BubblePods:
				if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
				}
				break;
            case CardType.ArtificialWorld:
				if (unitCount >= 2)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
					Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("{C}"), DrawCard, "PopupTwoButtonsSmall");
				}
				break;
            case CardType.MiningColony:
				if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Metal, 2, false, default(Vector3), false);
				}
				break;
            case CardType.UnderwaterColony:
				if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
					Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
				}
				break;
            case CardType.Waystation:
				if (unitCount >= 1)
				{
					// Spends 1 hydrogen, then spawns on this cell; CanActivateAbility requires at
					// least 1 hydrogen for this case.
					Player.Instance.SpendResource(ResourceType.Hydrogen, 1, true);
					cell.SpawnColonists(1, true, false);
				}
				break;
            case CardType.ProcessingFacility:
                {
                    if (unitCount >= 2)
				    {
					    Player.Instance.SpendResource(ResourceType.Metal, 1, true);
					    Player.Instance.GainResource(ResourceType.Oxygen, 4, false, default(Vector3), false);
				    }
				    else if (unitCount >= 1)
				    {
					    Player.Instance.SpendResource(ResourceType.Metal, 1, true);
					    Player.Instance.GainResource(ResourceType.Hydrogen, 6, false, default(Vector3), false);
				    }
                }
                break;
            case CardType.AsteroidRefinery:
                {
                    if (unitCount >= 1)
                    {
                        // Metal gained equals the cell's adjacent non-planet count, the number
                        // shown in the middle text.
                        Player.Instance.GainResource(ResourceType.Metal, cell.NumAdjacentNonPlanet(), false, default(Vector3), false);
                    }
                }
                break;
            case CardType.Sirius:
				// Three or more colonists draw two cards; one or two colonists draw one.
				if (unitCount >= 3)
				{
					Card.DrawCard();
					Card.DrawCard();
				}
				else if (unitCount >= 1)
				{
					Card.DrawCard();
				}
				break;
            case CardType.MutationRange:
				if (unitCount >= 2)
				{
					cell.SpawnColonists(1, true, false);
					Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
				}
				break;
            case CardType.IndustrialMine:
                if (unitCount >= 3)
				{
					Player.Instance.GainResource(ResourceType.Metal, 3, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
					Card.DrawCard();
				}
                break;
            case CardType.DeploymentCenter:
                if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 3, false, default(Vector3), false);
				}
                break;
            case CardType.GenesisVats:
				if (unitCount >= 2)
				{
					Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					cell.SpawnColonists(1, true, false);
				}
                break;
            case CardType.Minos:
                if (unitCount >= 1)
				{
					cell.SpawnColonists(1, true, false);
				}
                break;
			case CardType.YangTi:
                if (unitCount >= 1)
				{
                    // Clears any earlier world choice, records YangTi as the pending card, and
                    // hands control to the cell-choosing state that performs the world change.
                    Game.Instance.changeWorldType = CardType.None;
                    Game.Instance.chooseCellCardType = CardType.YangTi;
                    Game.Instance.GoToState(InputState.ChooseCellForCard);
				}
				break;
			case CardType.SentientFungus:
                if (unitCount >= 2)
				{
                    // The two-colonist tiers of these four cards draw a random card of one world
                    // type from RaceManager; the second argument is true in all four.
                    CardType newCardType = RaceManager.GetRandomCard(CardType.GasWorld, true);
                    CardManager.Instance.DrawCard(newCardType, 7, false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
                }
				else if (unitCount >= 1)
				{
					cell.SpawnColonists(1, true, false);
				}
				break;
			case CardType.ProtoFormids:
                if (unitCount >= 2)
				{
                    CardType newCardType = RaceManager.GetRandomCard(CardType.JungleWorld, true);
                    CardManager.Instance.DrawCard(newCardType, 7, false);
					Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
					Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
				}
				break;
			case CardType.ArazoaOutpost:
                if (unitCount >= 2)
				{
                    CardType newCardType = RaceManager.GetRandomCard(CardType.RockWorld, true);
                    CardManager.Instance.DrawCard(newCardType, 7, false);
					Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Card.DrawCard();
				}
				break;
			case CardType.ParticleSampler:
                if (unitCount >= 2)
				{
                    CardType newCardType = RaceManager.GetRandomCard(CardType.WaterWorld, true);
                    CardManager.Instance.DrawCard(newCardType, 7, false);
					Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
				}
				else if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Hydrogen, 4, false, default(Vector3), false);
				}
				break;
			case CardType.Tarova:
				if (unitCount >= 1)
				{
					Scavenge(cell, true);
				}
				break;
			case CardType.Arboretum:
				if (unitCount >= 1)
				{
					Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
				}
				break;
			case CardType.HabitatFactory:
				if (unitCount >= 1)
				{
					// The 2 metal is spent before the target cell is chosen, so leaving the choice
					// does not refund it here.
					Player.Instance.SpendResource(ResourceType.Metal, 2, true);
					Game.Instance.chooseCellCardType = CardType.HabitatFactory;
					Game.Instance.GoToState(InputState.ChooseCellForCard);
				}
				break;
			// The homeworld upgrade ignores unitCount. It swaps the cell to its upgraded type,
			// refreshes the display and spends 2 metal. The new type changes production, houses
			// and military, for example 3 houses for Novalis2 and 3 military for Carthagos2.
			case CardType.Novalis:
				cell.SetCardType(CardType.Novalis2, null, false);
				cell.cardObject.UpdateDisplay(cell);
				Player.Instance.SpendResource(ResourceType.Metal, 2, true);
				break;
			case CardType.Carthagos:
				cell.SetCardType(CardType.Carthagos2, null, false);
				cell.cardObject.UpdateDisplay(cell);
				Player.Instance.SpendResource(ResourceType.Metal, 2, true);
				break;
            case CardType.WarriorCommune:
                if (unitCount >= 2)
                {
                    Player.Instance.SpendResource(ResourceType.Metal, 2, true);
                    // Adds permanent military to the cell; GetNumMilitary adds bonusMilitary to
                    // the type's base value.
                    cell.bonusMilitary += 2;
                    Player.Instance.UpdateResourceDisplay();
                }
                else if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Oxygen, 3, false, default(Vector3), false);
                }
                break;
            case CardType.WaterWorld:
                if (unitCount >= 2)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
                }
                else if (unitCount >= 1 && cell != null && cell.militaryBlock > 0)
                {
                    PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("{C}"), DrawCard, "PopupTwoButtonsSmall");
                }
                else if (unitCount >= 1)
                {
                    DrawCard();
                }
                break;
            case CardType.JungleWorld:
                // Reads cell.militaryBlock without a null check, so this case needs a cell.
                if (cell.militaryBlock > 0)
                {
                    if (unitCount >= 2)
                    {
                        Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
                    }
                    else if (unitCount >= 1)
                    {
                        SpawnColonist();
                    }
                }
                else if (unitCount >= 2)
                {
                    Player.Instance.GainResource(ResourceType.Oxygen, 2, false, default(Vector3), false);
                }
                else if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Oxygen, 3, false, default(Vector3), false);
                }
                break;
            case CardType.GasWorld:
                if (unitCount >= 2)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
                }
                else if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 4, false, default(Vector3), false);
                }
                break;
            case CardType.RockWorld:
                // Any unitCount below 2, or any blocked cell, takes the single tier of 1 hydrogen
                // and 1 metal; this matches the one-line middle text shown for a blocked
                // RockWorld.
                if (unitCount >= 2 && cell.militaryBlock < 1)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Metal, 2, false, default(Vector3), false);
                }
                else
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
                }
                break;
            case CardType.BioPlatform:
				if (unitCount >= 1)
				{
					Player.Instance.SpendResource(ResourceType.Hydrogen, 1, true);
					Player.Instance.GainResource(ResourceType.Oxygen, 3, false, default(Vector3), false);
				}
                break;
            case CardType.TempleOfMight:
                if (unitCount >= 2)
                {
                    Player.Instance.SpendResource(ResourceType.Oxygen, 2, true);
                    cell.bonusMilitary += 2;
                    Player.Instance.UpdateResourceDisplay();
                }
                else if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Oxygen, 3, false, default(Vector3), false);
                }
                break;
            case CardType.SchematicDatabase:
                if (unitCount >= 2)
                {
                    CardType newCardType = RaceManager.GetRandomCard(CardType.OpenSpace, true);
                    CardManager.Instance.DrawCard(newCardType, 7, false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
                }
                else if (unitCount >= 1)
                {
                    DrawCard();
                }
                break;
            case CardType.MatterCollector:
                if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, cell.NumAdjacentNonPlanet(), false, default(Vector3), false);
                }
                break;
            case CardType.CarefulScrapbots:
                if (unitCount >= 1)
                {
                    Scavenge(cell, false);
                }
                break;
            case CardType.DesertedHabitats:
                // Adds 2 permanent habitats to the cell, which GetNumHouses adds on top of the
                // type's base count.
                cell.bonusHabitats += 2;
                cell.UpdateCellDisplay();
                Player.Instance.SpendResource(ResourceType.Metal, 2, true);
                break;
            case CardType.Origin:
                cell.bonusHabitats++;
                cell.UpdateCellDisplay();
                Player.Instance.SpendResource(ResourceType.Metal, 1, true);
                break;
            case CardType.AlienRuins:
                if (unitCount >= 2)
                {
                    Player.Instance.GainResource(ResourceType.Metal, 4, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 4, false, default(Vector3), false);
                    // The second tier removes the ruins by turning the cell into OpenSpace, as the
                    // passive text says.
                    cell.SetCardType(CardType.OpenSpace, null, false);
                    cell.cardObject.UpdateDisplay(cell);
                }
                else if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
                    DrawCard();
                }
                break;
            case CardType.AlienCloningCenter:
                if (unitCount >= 1)
                {
                    SpawnColonist();
                }
                break;
            case CardType.YinShrine:
                if (unitCount >= 1)
                {
                    Player.Instance.GainResource(ResourceType.Oxygen, 1, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
                }
                break;
            case CardType.JiShrine:
                if (unitCount >= 2)
                {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2, false, default(Vector3), false);
                    Player.Instance.GainResource(ResourceType.Metal, 1, false, default(Vector3), false);
                }
                else if (unitCount >= 1)
                {
                    // Oxygen equals the number of JungleWorld cards played on the board, the same
                    // count shown in the middle text.
                    Player.Instance.GainResource(ResourceType.Oxygen, Board.Instance.NumCardPlayed(CardType.JungleWorld), false, default(Vector3), false);
                }
                break;
        }
    }
	/// <summary>
	/// Production line shown on the card. Cell-dependent entries show nothing or "*" without a
	/// cell. The amounts match GetProductionAbilityAmount; for example, Arboretum with 3 settlers
	/// shows "Prod 6{O}".
	/// </summary>
	public static string ProductionText(CardType type, RectCell cell = null)
	{
		switch (type)
		{
		case CardType.IncubationChamber:
			return AddIcons("Prod: {P}");
		case CardType.BubblePods:
			return AddIcons("Prod: {O}");
		case CardType.DefenseStation:
			return AddIcons("Prod: {C}");
		case CardType.FuelDepot:
			return AddIcons("Prod: {H}");
		case CardType.DerelictStarship:
			return AddIcons("Prod: {C}");
		case CardType.Novalis:
		case CardType.Kuldar:
        case CardType.Novalis2:
			return AddIcons("Prod: {P}{C}");
        case CardType.Carthagos:
        case CardType.Carthagos2:
			return AddIcons("Prod: {P} 2{H}");
		case CardType.Sirius:
			return AddIcons("Prod: {O}");
		case CardType.Minos:
			return AddIcons("Prod: {O}{C}");
		case CardType.Reptilius:
			return AddIcons("Prod: {C}");
		case CardType.YangTi:
			return AddIcons("Prod {P}{C}");
		case CardType.AlienCloningCenter:
			return AddIcons("Prod: {O}");
		case CardType.Barracks:
			return AddIcons("Prod: {O}");
		case CardType.FissionReactor:
			return AddIcons("Prod: {M}");
		case CardType.Origin:
			return AddIcons("Prod: {O}{P}");
        case CardType.TaoShrine:
            return (cell == null) ? string.Empty : AddIcons("Prod " + Singleton<Board>.Instance.NumCardPlayed(CardType.RockWorld) + "{H}");
        case CardType.Arboretum:
            return (cell == null) ? string.Empty : AddIcons("Prod " + cell.numSettled * 2 + "{O}");
        case CardType.MatterCollector:
            return (cell == null) ? AddIcons("Prod: *{M}") : string.Format(AddIcons("Prod: {0}{M}"), cell.NumAdjacentNonPlanet());
        default:
			return string.Empty;
		}
	}

    /// <summary>
    /// Grants a card's production on cell. If the amount includes colonists and the cell is full, a
    /// warning is shown and only the colonists are dropped; the other resources are still granted.
    /// Example: Novalis on a full cell still gives its card. A null cell throws when colonists are
    /// due.
    /// </summary>
    internal static void DoProductionAbility(CardType type, RectCell cell)
    {
        Cost amt = GetProductionAbilityAmount(type, cell);
        if(amt.Get(ResourceType.Colonist) > 0 && cell.IsFull())
        {
            Singleton<SoundManager>.Instance.PlaySound("warning");
            Game.Instance.ShowReminderText(string.Format("{0} - Maximum 3 Colonists!", GetTitleText(type)), 20f, default(Vector3), default(Color), true, true);
            amt.Set(ResourceType.Colonist, 0);
        }
        Player.Instance.Gain(amt, cell);
    }

    /// <summary>
    /// Production amount, positional as hydrogen, oxygen, metal, card, colonist. Arboretum gives 2
    /// oxygen per settler (3 settlers give 6), TaoShrine gives 1 hydrogen per played RockWorld, and
    /// MatterCollector gives metal equal to the adjacent non-planet count. The Arboretum and
    /// MatterCollector cases read cell without a null check.
    /// </summary>
    public static Cost GetProductionAbilityAmount(CardType type, RectCell cell)
    {
        switch (type)
        {
            case CardType.IncubationChamber:
                return new Cost(0, 0, 0, 0, 1);
            case CardType.BubblePods:
            case CardType.AlienCloningCenter:
                return new Cost(0, 1, 0, 0, 0);
            case CardType.DefenseStation:
            case CardType.Reptilius:
            case CardType.DerelictStarship:
                return new Cost(0, 0, 0, 1, 0);
            case CardType.FuelDepot:
                return new Cost(1, 0, 0, 0, 0);
            case CardType.Novalis:
            case CardType.Kuldar:
            case CardType.Novalis2:
                return new Cost(0, 0, 0, 1, 1);
            case CardType.Carthagos:
            case CardType.Carthagos2:
                return new Cost(2, 0, 0, 0, 1);
            case CardType.Sirius:
            case CardType.Barracks:
                return new Cost(0, 1, 0, 0, 0);
            case CardType.Minos:
                return new Cost(0, 1, 0, 1, 0);
            case CardType.YangTi:
                return new Cost(0, 0, 0, 1, 1);
            case CardType.FissionReactor:
                return new Cost(0, 0, 1, 0, 0);
            case CardType.Origin:
                return new Cost(0, 1, 0, 0, 1);
            case CardType.TaoShrine:
                return new Cost(Board.Instance.NumCardPlayed(CardType.RockWorld), 0, 0, 0, 0);
            case CardType.Arboretum:
                return new Cost(0, cell.numSettled * 2, 0, 0, 0);
            case CardType.MatterCollector:
                return new Cost(0, 0, cell.NumAdjacentNonPlanet(), 0, 0);
            default:
                return new Cost(0, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Lists exactly the types that have a case in GetProductionAbilityAmount; a new producer must
    /// be added to both.
    /// </summary>
    public static bool HasProductionAbility(CardType type)
    {
        switch (type)
        {
            case CardType.Novalis:
            case CardType.Carthagos:
            case CardType.Sirius:
            case CardType.Minos:
            case CardType.Reptilius:
            case CardType.YangTi:
            case CardType.Kuldar:
            case CardType.Origin:
            case CardType.FuelDepot:
            case CardType.DefenseStation:
            case CardType.BubblePods:
            case CardType.Barracks:
            case CardType.FissionReactor:
            case CardType.DerelictStarship:
            case CardType.AlienCloningCenter:
            case CardType.Novalis2:
            case CardType.Carthagos2:
            case CardType.IncubationChamber:
            case CardType.Arboretum:
            case CardType.TaoShrine:
            case CardType.MatterCollector:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Triggered when a colonist settles on cell; unitCount is not consulted by any case.
    /// </summary>
    internal static void DoSettleAbility(CardType cardType, int unitCount, RectCell cell)
    {
        switch (cardType)
        {
            case CardType.UnderseaStation:
                DrawCard();
                break;
            case CardType.FissionReactor:
                // The goal completes only when the cell is fully settled, counting bonus habitats
                // through GetNumHouses, and a goal is in progress.
                if (cell.numSettled >= GetNumHouses(cardType, cell) && Goal.GoalInProgress())
                {
                    Goal.CompleteGoal();
                }
                break;
            case CardType.IsolationPod:
                Player.Instance.GainResource(ResourceType.Hydrogen, 8, false, default(Vector3), false);
                break;
            case CardType.ArazoaArchives:
                Game.Instance.chooseCellCardType = CardType.ArazoaArchives;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.StimTrialDepot:
                Game.Instance.chooseCellCardType = CardType.StimTrialDepot;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.StarCantina:
                // The cell is stored on the board before the event is shown.
                Board.Instance.exploreCell = cell;
                Player.Instance.ShowFTLEvent(cell);
                break;
            case CardType.StripMine:
                Player.Instance.GainResource(ResourceType.Metal, 4, false, default(Vector3), false);
                break;
            case CardType.Origin:
                Game.Instance.chooseCellCardType = CardType.Origin;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.MindWorms:
                // Replaces every hand slot with a random card of any type. Both the hand list and
                // the matching card object are updated, so hand and handCardObjects must have the
                // same length.
                for (int i = 0; i < CardManager.Instance.hand.Count; i++)
                {
                    CardType card = RaceManager.GetRandomCard(CardType.None, false);
                    CardManager.Instance.hand[i] = card;
                    CardManager.Instance.handCardObjects[i].SetCard(new Card(card), false);
                    CardManager.Instance.handCardObjects[i].SetDiscardResource();
                }
                break;
            case CardType.UtopiaColony:
                if (cell.numSettled >= GetNumHouses(cardType, cell))
                {
                    // Cost(2,2,2) is 2 hydrogen, 2 oxygen and 2 metal, granted without a cell.
                    Player.Instance.Gain(new Cost(2, 2, 2), null);
                }
                break;
        }
    }

    /// <summary>
    /// Habitat capacity: the type's base count plus the cell's bonusHabitats from DesertedHabitats
    /// or Origin abilities. Without a cell, only the base count.
    /// </summary>
    public static int GetNumHouses(CardType type, RectCell cell = null)
    {
        if(cell != null)
        {
            return GetNumHousesInternal(type, cell) + cell.bonusHabitats;
        }
        return GetNumHousesInternal(type, cell);
    }

    /// <summary>
    /// Base habitat count. Fixed values and cell-based ones come first. Outside the game scene, the
    /// board-counting types return 0 because there is no board to count.
    /// </summary>
    public static int GetNumHousesInternal(CardType type, RectCell cell = null)
    {
        switch (type)
        {
            case CardType.Novalis2:
                return 3;
            case CardType.StarBase:
                return 1;
            case CardType.BubblePods:
            case CardType.MilitarySettlement:
                return 2;
            case CardType.UnderseaStation:
            case CardType.Barracks:
            case CardType.FissionReactor:
                return 3;
            case CardType.MiningColony:
            case CardType.HuntingColony:
            case CardType.UnderwaterColony:
            case CardType.IsolationPod:
                return 1;
            case CardType.SentientFungus:
            case CardType.ProtoFormids:
            case CardType.ArazoaOutpost:
            case CardType.ParticleSampler:
            case CardType.FusionDriveCenter:
			case CardType.MirrorAnomaly:
            case CardType.HabitatFactory:
                return 0;
            case CardType.ArazoaArchives:
            case CardType.OldWarOutpost:
                return 2;
            case CardType.StimTrialDepot:
                return 1;
            case CardType.StarCantina:
                return 2;
            case CardType.Arboretum:
                return 3;
            case CardType.StripMine:
                return 1;
            case CardType.DesertedHabitats2:
                return 4;
            case CardType.Metropolis:
                return 5;
            case CardType.RockWorld:
                return (cell != null && cell.militaryBlock > 0) ? 1 : 0;
            case CardType.InfestedColony:
                // Half the board's total military, rounded down: 7 military gives 3 habitats. With
                // no board instance it returns 0.
                return Singleton<Board>.HasPrivateInstance() ? Singleton<Board>.Instance.TotalMilitary() / 2 : 0;
            case CardType.DerelictStarship:
                return 2;
            case CardType.UtopiaColony:
                return 2;
            case CardType.CloudCity:
                return (cell != null) ? cell.stackSize : 0;
            case CardType.IonCannon:
                return 2;
		    case CardType.Origin:
			    return 1;
            case CardType.MindWorms:
                return 1;
            case CardType.DiligenceTribunal:
                return 1;
		}
        if (!Helpers.IsGameScene())
        {
            return 0;
        }
        switch (type)
        {
            case CardType.HuShrine:
                // Counts Gas-category cells, plus YinShrine cells; YinShrine's category is
                // WaterWorld, so it needs the explicit test.
                return (Singleton<Board>.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.GasWorld || x.GetCardType() == CardType.YinShrine));
            case CardType.TaoShrine:
                return (Singleton<Board>.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.RockWorld || x.GetCardType() == CardType.YinShrine));
            case CardType.SensitiveServerFarm:
                // Ten minus the number of Rock, Water or Jungle category cells, never below zero:
                // 4 such cells give 6, and 12 give 0. Gas, Developed and OpenSpace cells are not
                // counted.
                return Mathf.Max(0, 10 - (Singleton<Board>.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.RockWorld || Card.GetFoundationCategory(x.GetCardType()) == CardType.WaterWorld || Card.GetFoundationCategory(x.GetCardType()) == CardType.JungleWorld)));
        }
		return 0;
	}

	/// <summary>
	/// Base military of a type, before bonusMilitary. Fixed values come first. The board-dependent
	/// HuShrine count works without a cell, and per-cell values need a cell. Outside the game
	/// scene, and with a null cell, OldWarOutpost shows its minimum of 1.
	/// </summary>
	public static int GetNumMilitaryInternal(CardType type, RectCell cell = null)
	{
		switch (type)
		{
        case CardType.DefenseStation:
            return 2;
        case CardType.StarBase:
            return 1;
        case CardType.MilitarySettlement:
        case CardType.HuntingColony:
            return 2;
        case CardType.Carthagos2:
            return 3;
        case CardType.MutationRange:
        case CardType.DeploymentCenter:
        case CardType.ArtificialWorld:
        case CardType.FusionDriveCenter:
            return 1;
        case CardType.AsteroidRefinery:
        case CardType.DecrepitBoostDepot:
            return 2;
        }
        if (!Helpers.IsGameScene())
        {
            return (type == CardType.OldWarOutpost) ? 1 : 0;
        }
        if (type == CardType.HuShrine)
        {
            return (Singleton<Board>.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.GasWorld || x.GetCardType() == CardType.YinShrine));
        }
        if (cell == null)
        {
            return (type == CardType.OldWarOutpost) ? 1 : 0;
        }
		switch (type)
		{
		case CardType.Barracks:
            return cell.numSettled;
		case CardType.GasWorld:
			return (cell != null && cell.militaryBlock > 0) ? 1 : 0;
		case CardType.HiveTower:
			return cell.stackSize;
        case CardType.IonCannon:
            // All-or-nothing: with 2 houses, one settler gives 0 and two settlers give 5.
            return (cell.numSettled < cell.GetNumHouses()) ? 0 : 5;
        case CardType.OldWarOutpost:
            return 1 + cell.numSettled;
		default:
			return 0;
		}
	}

    /// <summary>
    /// Grants the current scavenge on cell. If a DiligenceTribunal is on the board, 1 extra oxygen
    /// is first credited at the first Tribunal cell. With reroll true, the used scavenge is removed
    /// so the next one is different; CarefulScrapbots passes false and keeps it.
    /// </summary>
    public static void Scavenge(RectCell cell, bool reroll = true)
    {
        if (Board.Instance.HasCardPlayed(CardType.DiligenceTribunal))
        {
            Player.Instance.Gain(new Cost(0, 1, 0), Board.Instance.AllCells().First(x => x.GetCardType() == CardType.DiligenceTribunal));
        }
        Player.Instance.Gain(GetCurrentScavenge(reroll), cell);
    }

    /// <summary>
    /// Returns the front entry of the shared scavenge list, refilling and shuffling ten fixed
    /// rewards whenever it is empty. Example: Cost(2,0,0,1) is 2 hydrogen and a card. Outside the
    /// game scene it returns an empty cost and leaves the list alone.
    /// </summary>
    public static Cost GetCurrentScavenge(bool remove = false)
    {
        if (!Helpers.IsGameScene())
        {
            return new Cost(0, 0, 0, 0, 0);
        }
        if (scavengesList.Count < 1)
        {
            scavengesList.Add(new Cost(3, 1, 0));
            scavengesList.Add(new Cost(0, 0, 2));
            scavengesList.Add(new Cost(1, 1, 1));
            scavengesList.Add(new Cost(3, 0, 0));
            scavengesList.Add(new Cost(2, 0, 0, 1));
            scavengesList.Add(new Cost(1, 2, 0));
            scavengesList.Add(new Cost(0, 0, 0, 2));
            scavengesList.Add(new Cost(2, 0, 1));
            scavengesList.Add(new Cost(0, 2, 1));
            scavengesList.Add(new Cost(0, 1, 0, 1));
            scavengesList.Shuffle();
        }
        Cost scavenge = scavengesList[0];
        if (remove)
        {
            scavengesList.RemoveAt(0);
        }
        return scavenge;
    }

    /// <summary>
    /// A type counts as a world purely by its enum name, so TerraformWorld and ArtificialWorld
    /// count while OpenSpace does not.
    /// </summary>
    public static bool IsWorldType(CardType cType)
    {
        return cType.ToString().Contains("World");
    }

    /// <summary>
    /// Static decks, drawn from index 0 and rebuilt lazily by the GetNext methods when empty;
    /// ResetLists clears the first three.
    /// </summary>
    public static List<CardType> exploreCards = new List<CardType>();

    public static List<CardType> playerCards = new List<CardType>();

    public static List<CardType> deepSpaceCards = new List<CardType>();

    /// <summary>
    /// Filtered to the current race on every GetNextHomeworld call; ResetLists leaves it alone.
    /// </summary>
    public static List<CardType> homeworldCards = new List<CardType>();

    public static int MAX_INDEX = 2;
    /// <summary>
    /// Set to MirrorAnomaly while its three-button choice is open and reset to None by whichever
    /// button is pressed.
    /// </summary>
    public static CardType choosingCardOption = CardType.None;

    /// <summary>
    /// Inclusive upper bounds of the CardType integer ranges walked by the GetAll methods; each
    /// range starts at a fixed enum member, so new card types must fall inside the right span.
    /// </summary>
    public const int MAX_EXPLORE = 13;
    public const int MAX_PLAYER = 140;
    public const int MAX_DEEP_SPACE = 307;
    public const int MAX_HOMEWORLD = 29;

    /// <summary>
    /// Scavenge rewards, consumed from the front by Scavenge and refilled with ten shuffled entries
    /// when empty.
    /// </summary>
    public static List<Cost> scavengesList = new List<Cost>();
    public CardType type;

    public string descText = string.Empty;

    /// <summary>
    /// Target cell for the SpawnColonist popup callback; it must be set before any popup that
    /// offers that option is answered.
    /// </summary>
    public static RectCell lastActivatedCell;
    public static Actor lastActivatedActor;

	private static RectCell lastComesIntoPlayCell;
}
