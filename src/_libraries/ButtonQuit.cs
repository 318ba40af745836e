/*
 * Returns to the main menu through the shared Game singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonQuit : MonoBehaviour
{
    void LoadMainMenu()
    {
        Singleton<Game>.Instance.LoadMainMenu();
    }
}
