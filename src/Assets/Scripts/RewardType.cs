/// <summary>
/// What a goal gives: nothing, resources or a card.
/// </summary>
public enum RewardType
{
    None,
    Resources,
    Card
}
