using UnityEngine;

// A screen of the main menu (weekly challenge, unlocks, leaderboards): Escape or Back hides it.
public class MainMenuScreen : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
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
