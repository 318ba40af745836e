/*
 * Shows two goals, each with its condition and reward text, and passes the tapped one to
 * Game.ChooseGoal once the popup has closed.
 */
using TMPro;

// Two goals offered; the one tapped becomes the current goal.
public class PopupGoals : Popup
{
    public TextMeshPro goalOneText;
    public TextMeshPro goalTwoText;
    public tk2dUIItem buttonOne;
    public tk2dUIItem buttonTwo;
    /// <summary>
    /// Kept so the click handlers know which goal to pass on.
    /// </summary>
    Goal goalOne;
    Goal goalTwo;

    public void Init(Goal one, Goal two)
    {
        goalOne = one;
        goalTwo = two;
        goalOneText.text = GoalText(one);
        goalTwoText.text = GoalText(two);
        buttonOne.OnClick += ChooseGoalOne;
        buttonTwo.OnClick += ChooseGoalTwo;
    }

    static string GoalText(Goal goal)
    {
        // A card reward shows the card's title. Any other reward type shows the resource string
        // with icons added.
        string reward = goal.rewardType == RewardType.Card ? Card.GetTitleText(goal.rewardCardType) : Card.AddIcons(goal.rewardResources.ResourceString());
        return string.Format("{0}\n\nReward: {1}", goal.GetConditionText(false), reward);
    }

    public void ChooseGoalOne()
    {
        // The choice runs as the callback of Close, after the popup shuts.
        Close(() => Singleton<Game>.Instance.ChooseGoal(goalOne));
    }

    public void ChooseGoalTwo()
    {
        Close(() => Singleton<Game>.Instance.ChooseGoal(goalTwo));
    }
}
