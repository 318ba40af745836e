// The host: loads the main menu, then runs frames and takes typed input, a line each:
//   tap OBJECT [MESSAGE]   a tap on a button (the message a 2D Toolkit button sends, or its click)
//   key KEY                a key pressed and released (a Unity KeyCode name, e.g. Escape)
//   show SCREEN / hide SCREEN   a main menu screen (ScreenIzu, ScreenUnlocks, ScreenLeaderboards)
//   wait SECONDS           let time pass
//   screen                 print the text of every active text mesh
// End of input quits.
using System;
using System.Globalization;
using UnityEngine;

public static class Example
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("mainmenu");
        Host.Frame();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "tap":
                    if (words.Length > 1)
                    {
                        Host.Tap(words[1], words.Length > 2 ? words[2] : null);
                    }
                    break;
                case "key":
                    if (words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key))
                    {
                        Host.PressKey(key);
                        Host.Frame();
                    }
                    else
                    {
                        Console.WriteLine("no such key");
                    }
                    break;
                case "show":
                case "hide":
                    ShowScreen(words[1], words[0] == "show");
                    break;
                case "wait":
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Console.WriteLine("---- screen ----");
                    foreach (string text in Host.ScreenText())
                    {
                        Console.WriteLine(text);
                    }
                    Console.WriteLine("----------------");
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            Host.Frame();
        }
    }

    // as the menu's buttons do: Show... shows one screen at a time, Back hides it
    static void ShowScreen(string name, bool show)
    {
        MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        MainMenuScreen screen = menu == null ? null : name == "ScreenIzu" ? menu.screenIzu : name == "ScreenUnlocks" ? menu.screenUnlocks : name == "ScreenLeaderboards" ? menu.screenLeaderboards : null;
        if (screen == null)
        {
            Console.WriteLine("no screen " + name);
        }
        else if (show)
        {
            menu.SendMessage("Show" + name.Substring("Screen".Length));
        }
        else
        {
            screen.HandleBackClicked();
        }
    }
}
