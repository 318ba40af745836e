// The host's part of the scenes: what Unity's scene and prefab files would hold, made in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each `pageNum` lambda needs its own copy of `i`. The lambdas all capture the single loop
/// variable, so without the copy every prefab would read its value after the loop ends, which is 5.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.LeaveEmpty(typeof(Game), "rewardCard");
        Host.LeaveEmpty(typeof(Game), "currentReminderText");
        Host.LeaveEmpty(typeof(Game), "currentRulesPage");
        Host.LeaveEmpty(typeof(Game), "roundOverText");
        Host.LeaveEmpty(typeof(PopupManager), "mCurrentPopup");
        Host.RegisterScene("mainmenu", MainMenuScene);
        Host.RegisterScene("game", GameScene);
        for (int i = 1; i <= 4; i++)
        {
            // A fresh local per iteration gives each `RulesPage` prefab its own number from 1 to
            // 4.
            int pageNum = i;
            Host.RegisterPrefab("RulesPage" + i, root => root.AddComponent<RulesPage>().pageNum = pageNum);
        }
    }

    static void MainMenuScene()
    {
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        // Each screen is built inactive by `Screen<T>` and only wired to the menu here.
        menu.screenIzu = Screen<ScreenIzu>();
        menu.screenUnlocks = Screen<ScreenUnlocks>();
        menu.screenLeaderboards = Screen<ScreenLeaderboards>();
        new GameObject("BetaBlocker").AddComponent<BetaBlocker>();
        new GameObject("VersionNum").AddComponent<VersionNum>();
        ScrollingBackground background = new GameObject("ScrollingBackground").AddComponent<ScrollingBackground>();
        // The two lists are filled in step: the sprite at index i has the width at index i.
        background.spriteRenderers = new List<SpriteRenderer>();
        background.spriteRendererWidths = new List<int>();
        // Three background sprites are made, each parented under the scrolling background and each
        // 1024 wide.
        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer sprite = new GameObject("Background" + i).AddComponent<SpriteRenderer>();
            sprite.transform.parent = background.transform;
            background.spriteRenderers.Add(sprite);
            background.spriteRendererWidths.Add(1024);
        }
        new GameObject("RightLeftMover").AddComponent<RightLeftMover>();
        new GameObject("iOSInput").AddComponent<iOSInput>();
    }

    // a menu screen is in the scene, inactive until it is shown
    static T Screen<T>() where T : MainMenuScreen
    {
        // The object is deactivated before `AddComponent`. A component added to an inactive
        // `GameObject` gets no `Awake` or `OnEnable` until the object is activated, so the screen
        // does nothing until it is shown.
        GameObject screen = new GameObject(typeof(T).Name);
        screen.SetActive(false);
        return screen.AddComponent<T>();
    }

    static void GameScene()
    {
        Game game = new GameObject("Game").AddComponent<Game>();
        // These lines expect `mainCamera`, `tutorialQuitPopup` and `unlockScreen` to be set on
        // `Game` right after `AddComponent`. If any is null, they throw.
        game.mainCamera.gameObject.AddComponent<CameraDrag>();
        game.tutorialQuitPopup.SetActive(false);
        tk2dUIItem quit = game.unlockScreen.buttonQuit;
        quit.gameObject.AddComponent<ButtonQuit>();
        // The quit button sends `LoadMainMenu` to its own object, where `ButtonQuit` was just
        // added. The method is found by its string name, so a renamed method silently stops
        // answering.
        quit.sendMessageTarget = quit.gameObject;
        quit.SendMessageOnClickMethodName = "LoadMainMenu";
        tk2dUIItem okay = game.unlockScreen.buttonOkay;
        // The okay button sends `GoToNextGame` to the `Game` object itself.
        okay.sendMessageTarget = game.gameObject;
        okay.SendMessageOnClickMethodName = "GoToNextGame";
    }
}
