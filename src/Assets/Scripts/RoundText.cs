/*
 * Animates a round banner. It tweens to a fixed point over 1.5 seconds, waits one second, then
 * rises 900 units over 1.5 seconds. Finally it clears Game.roundOverText and destroys itself.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class RoundText : MonoBehaviour
{
    public TextMeshPro roundText;

    private Vector3 MIDDLE = new Vector3(1885, 883f, 0);

    private void Start()
    {
        this.transform.DOMove(this.MIDDLE, 1.5f, false).OnComplete(StepTwo);
    }

    private void StepTwo()
    {
        this.CallActionDelayed(delegate
        {
            this.transform.DOMove(this.MIDDLE + new Vector3(0, 900f, 0), 1.5f, false).OnComplete(StepThree);
        }, 1f);
    }

    private void StepThree()
    {
        Singleton<Game>.Instance.roundOverText = null;
        gameObject.DestroySelf();
    }

    /// <summary>
    /// Re-enables the end turn button's parent only in the game scene, and only while a Game
    /// instance exists, the game is not over and Game is not shutting down.
    /// </summary>
    private void OnDestroy()
    {
        if (!Helpers.IsGameScene())
        {
            return;
        }
        if (!Singleton<Game>.HasPrivateInstance())
        {
            return;
        }
        if (!Singleton<Game>.Instance.IsGameOver() && !Singleton<Game>.isShuttingDown)
        {
            Singleton<Game>.Instance.endTurnButtonUp.transform.parent.gameObject.SetActive(true);
        }
    }
}
