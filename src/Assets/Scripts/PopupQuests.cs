using TMPro;

// The quest line: the quest just finished (when prevQuestNumber is behind the current one) and the current quest with its XP.
public class PopupQuests : Popup
{
    public TextMeshPro mainText;
    public TextMeshPro buttonText;
    public tk2dUIItem button;

    public void Init(int prevQuestNumber)
    {
        int current = UnlockManager.CurrentQuestNumber();
        string text = string.Empty;
        if (prevQuestNumber >= 1 && prevQuestNumber < current)
        {
            text = string.Format("Quest complete!\n{0}\n\n", UnlockManager.GetQuestDesc(UnlockManager.GetQuest(prevQuestNumber)));
        }
        if (current > UnlockManager.NumQuests())
        {
            text += "All quests complete!";
        }
        else
        {
            QuestType quest = UnlockManager.GetQuest(current);
            text += string.Format("Quest {0}/{1}\n{2}\nReward: {3} XP", current, UnlockManager.NumQuests(), UnlockManager.GetQuestDesc(quest), UnlockManager.GetQuestScore(quest));
        }
        mainText.text = text;
        buttonText.text = "Okay";
        Wire(button, ButtonOneClicked);
    }

    public void ButtonOneClicked()
    {
        Close(null);
    }
}
