/*
 * Shows the current quest's number, description and XP reward. Once the quest number passes the
 * quest count, it shows a completion message instead. Its button only closes it.
 */
using TMPro;

// The current quest with its XP (every caller passes the current quest's number).
public class PopupQuests : Popup
{
    public TextMeshPro mainText;
    public tk2dUIItem button;

    public void Init(int prevQuestNumber)
    {
        int current = UnlockManager.CurrentQuestNumber();
        // A number above NumQuests means every quest is done, and GetQuest is not called for it.
        if (current > UnlockManager.NumQuests())
        {
            mainText.text = "All quests complete!";
        }
        else
        {
            QuestType quest = UnlockManager.GetQuest(current);
            mainText.text = string.Format("Quest {0}/{1}\n{2}\nReward: {3} XP", current, UnlockManager.NumQuests(), UnlockManager.GetQuestDesc(quest), UnlockManager.GetQuestScore(quest));
        }
        button.OnClick += ButtonOneClicked;
    }

    public void ButtonOneClicked()
    {
        Close(null);
    }
}
