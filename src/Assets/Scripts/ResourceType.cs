// Starts at 1: QuickSaveManager.LoadCards skips a stored 0, and a hand card's discard resource must survive a load.
public enum ResourceType
{
    Hydrogen = 1,
    Oxygen = 2,
    Metal = 3,
    Card = 4,
    Colonist = 5
}
