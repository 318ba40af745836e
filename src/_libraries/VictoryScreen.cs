/*
 * Fills the end-of-match panel from RankManager's last result each time the panel is enabled. A
 * win or loss sets the title, sprite and colour. The rank-up and one-more-win texts are shown only
 * when flagged, and the wins count is printed. Escape quits the application while the panel is
 * active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VictoryScreen : MonoBehaviour
{
    public tk2dTextMesh titleText;
    public tk2dTextMesh rankUpText;
    public tk2dTextMesh rewardText;
    public SpriteRenderer victorySpriteRenderer;
    public tk2dTextMesh winsText;
    public tk2dTextMesh oneMoreWinText;
    public tk2dTextMesh clickAnywhereText;

    void OnEnable()
    {
        if (Singleton<RankManager>.Instance.lastResultPlayerWon)
        {
            titleText.text = "Victory!";
            victorySpriteRenderer.sprite = Resources.Load<Sprite>("laurel-crown");
            victorySpriteRenderer.color = Constants.takeoverGreen;
        }
        else
        {
            titleText.text = "Defeat!";
            victorySpriteRenderer.sprite = Resources.Load<Sprite>("skull");
            victorySpriteRenderer.color = Constants.commanderGrey;
        }

        rankUpText.gameObject.SetActive(Singleton<RankManager>.Instance.rankedUp);
        rewardText.text = "Keep fighting to rank up!";
        // Only reaching rank 2 replaces the default reward message; other ranks keep it.
        if (Singleton<RankManager>.Instance.rankedUp)
        {
            switch (Singleton<RankManager>.Instance.currentRank)
            {
                case 2:
                    rewardText.text = "Unlocked rank 2 rewards.";
                    break;
            }
        }

        winsText.text = string.Format("Wins: {0}", Singleton<RankManager>.Instance.numWins);
        oneMoreWinText.gameObject.SetActive(Singleton<RankManager>.Instance.oneMoreWin);

        clickAnywhereText.text = "Tap Anywhere to Continue";
    }

    void Update()
    {
        // Update runs only while this component is enabled and active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
