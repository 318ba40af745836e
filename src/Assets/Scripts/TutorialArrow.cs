using UnityEngine;

// An arrow of the tutorial, made as a child of what it points at: it sits arrowDistance away, pointing at it, and bobs.
public class TutorialArrow : MonoBehaviour
{
    public PingPongMover mover;

    public void Init(Transform pointedObject, ArrowDirection dir, float arrowDistance, bool uiArrow, float leftRightOffset)
    {
        Vector3 pointing = Vector3.down;
        float angle = 0f;
        switch (dir)
        {
            case ArrowDirection.Up: pointing = Vector3.up; angle = 180f; break;
            case ArrowDirection.Left: pointing = Vector3.left; angle = -90f; break;
            case ArrowDirection.Right: pointing = Vector3.right; angle = 90f; break;
        }
        mover.enabled = false;
        transform.localPosition = pointing * -arrowDistance + new Vector3(leftRightOffset, 0f, 0f);
        transform.localEulerAngles = new Vector3(0f, 0f, angle);
        if (!uiArrow)
        {
            gameObject.layer = (int)Layer.TransparentFX;
        }
        mover.direction = pointing;
        mover.enabled = true;
    }
}
