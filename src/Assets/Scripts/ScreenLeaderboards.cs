/*
 * Main menu screen that only defers to base enable and update.
 */
using TMPro;

public class ScreenLeaderboards : MainMenuScreen
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update();
    }
}
