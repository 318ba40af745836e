/*
 * Rules page that forwards close and next-page actions to Game and, on enable, shows its page
 * number out of the page count.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class RulesPage : MonoBehaviour
{
    public TextMeshPro pageNumText;
    public int pageNum = 1;

    private void CloseRules()
    {
        Singleton<Game>.Instance.CloseRules();
    }

    private void NextRulePage()
    {
        Singleton<Game>.Instance.NextRulesPage();
    }

    private void OnEnable()
    {
        if (pageNumText == null)
        {
            return;
        }
        // Four pages when hardcore mode is unlocked, otherwise three; for example page 2 reads
        // 2/4.
        int numPages = UnlockManager.IsUnlocked(UnlockType.HardcoreMode) ? 4 : 3;
        pageNumText.text = string.Format("{0}/{1}", pageNum, numPages);
    }
}
