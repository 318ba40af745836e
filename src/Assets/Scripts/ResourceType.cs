// Starts at 1: a stored 0 means "nothing" in saves (QuickSaveManager.LoadCards skips it), so every resource
// saves as non-zero. Cost.values holds the five in this order at index (int)type - 1.
public enum ResourceType
{
    Hydrogen = 1,
    Oxygen = 2,
    Metal = 3,
    Card = 4,
    Colonist = 5
}
