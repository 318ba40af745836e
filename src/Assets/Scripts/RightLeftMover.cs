/*
 * Loops an object leftward: it tweens to local x -1600 over duration, jumps to x 1600, waits three
 * seconds and repeats.
 */
using UnityEngine;
using DG.Tweening;

public class RightLeftMover : MonoBehaviour
{
    public float duration = 3f;

    private void Start()
    {
        this.MoveLeft();
    }

    private void MoveLeft()
    {
        this.transform.DOLocalMoveX(-1600f, duration, false).OnComplete(StepTwo);
    }

    private void StepTwo()
    {
        this.transform.SetLocalPositionX(1600);
        this.CallActionDelayed(MoveLeft, 3f);
    }

}
