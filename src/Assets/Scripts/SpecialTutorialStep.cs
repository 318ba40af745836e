/// <summary>
/// Three tutorial steps, each given an explicit, non-consecutive numeric value.
/// </summary>
public enum SpecialTutorialStep
{
    EndTurnOne = 19,
    MoveToWaterWorld = 25,
    EndTurnTwo = 33
}
