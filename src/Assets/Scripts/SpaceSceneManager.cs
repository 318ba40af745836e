using UnityEngine;

// The space scene behind the board: each game shows one of its backgrounds at random
// (accessibility mode hides the whole scene: Game.UpdateAccesibilityMode).
public class SpaceSceneManager : Singleton<SpaceSceneManager>
{
    const int NUM_BACKGROUNDS = 3;
    public SpriteRenderer background;

    public void SwitchScene()
    {
        background.sprite = Resources.Load<Sprite>("SpaceBackground" + Helpers.RandomIntFromRangeInclusive(1, NUM_BACKGROUNDS));
    }
}
