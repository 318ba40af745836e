using UnityEngine;

// The space backgrounds behind the board: each game shows one of them at random.
public class SpaceSceneManager : Singleton<SpaceSceneManager>
{
    public void SwitchScene()
    {
        int shown = Random.Range(0, transform.childCount);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == shown);
        }
    }
}
