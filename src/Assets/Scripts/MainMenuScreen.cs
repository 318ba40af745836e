using DG.Tweening;
using UnityEngine;

// A screen of the main menu (weekly challenge, unlocks, leaderboards): slides in when shown, Escape or Back hides it.
public class MainMenuScreen : MonoBehaviour
{
    Vector3 shownPosition;
    bool shownPositionKnown;
    Tween slideTween;

    protected virtual void OnEnable()
    {
        if (!shownPositionKnown)
        {
            shownPosition = transform.localPosition;
            shownPositionKnown = true;
        }
        transform.localPosition = shownPosition + new Vector3(0f, -100f, 0f);
        slideTween = transform.DOLocalMove(shownPosition, 0.25f);
    }

    protected virtual void OnDisable()
    {
        if (slideTween != null)
        {
            slideTween.Kill();
            slideTween = null;
        }
        transform.localPosition = shownPosition;
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackClicked();
        }
    }

    public void HandleBackClicked()
    {
        gameObject.SetActive(false);
    }
}
