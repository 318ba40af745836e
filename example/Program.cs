// The host: loads the main menu, then runs frames and takes typed input, a line each:
//   tap OBJECT [MESSAGE]   a tap on a button (the message a 2D Toolkit button sends, or its click)
//   key KEY                a key pressed and released (a Unity KeyCode name, e.g. Escape)
//   show SCREEN / hide SCREEN   a main menu screen (ScreenIzu, ScreenUnlocks, ScreenLeaderboards)
//   wait SECONDS           let time pass
//   sector X Y             a tap on the board's sector in column X (0 to 8), row Y (0 to 4)
//   card N / hold N        a tap on the hand's Nth card (1 is the first), or a hold on it (a second)
//   screen                 print the text of every active text mesh, then what can be tapped
// End of input quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
            // Runs of spaces count as one, so a blank or all-space line gives no words and is
            // skipped.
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
                    // Case is ignored, so escape works; Enum.TryParse also takes a number such as
                    // 27, named value or not.
                    if (words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key))
                    {
                        Host.PressKey(key);
                        // A key command thus runs two frames: this one and the one every command
                        // gets at the end of the loop.
                        Host.Frame();
                    }
                    else
                    {
                        Console.WriteLine("no such key");
                    }
                    break;
                case "show":
                case "hide":
                    if (words.Length > 1)
                    {
                        ShowScreen(words[1], words[0] == "show");
                    }
                    else
                    {
                        Console.WriteLine("usage: show SCREEN, hide SCREEN");
                    }
                    break;
                case "sector":
                case "card":
                case "hold":
                    TapGame(words);
                    break;
                case "wait":
                    // Invariant culture: 0.5 parses the same on any machine, and 0,5 is refused.
                    if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        Host.Run(seconds);
                    }
                    else
                    {
                        Console.WriteLine("usage: wait SECONDS");
                    }
                    break;
                case "screen":
                    Console.WriteLine("---- screen ----");
                    foreach (string text in Host.ScreenText())
                    {
                        Console.WriteLine(text);
                    }
                    PrintTaps();
                    Console.WriteLine("----------------");
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            // Every line with words gets this frame, an unknown command or a usage error included.
            Host.Frame();
        }
    }

    // as the menu's buttons do: Show... shows one screen at a time, Back hides it
    static void ShowScreen(string name, bool show)
    {
        MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        // Names must match exactly; with no MainMenu in the scene every name gives no screen.
        MainMenuScreen screen = menu == null ? null : name == "ScreenIzu" ? menu.screenIzu : name == "ScreenUnlocks" ? menu.screenUnlocks : name == "ScreenLeaderboards" ? menu.screenLeaderboards : null;
        if (screen == null)
        {
            Console.WriteLine("no screen " + name);
        }
        else if (show)
        {
            // ScreenIzu becomes ShowIzu, the menu's own method, so the other screens are hidden as
            // the button would hide them.
            menu.SendMessage("Show" + name.Substring("Screen".Length));
        }
        else
        {
            // Hide goes through the screen's back handler, whether it is shown or not.
            screen.HandleBackClicked();
        }
    }

    // a sector or a hand card, through its 2D Toolkit item as a finger would
    static void TapGame(string[] words)
    {
        Board board = UnityEngine.Object.FindObjectOfType<Board>();
        CardManager cardManager = UnityEngine.Object.FindObjectOfType<CardManager>();
        // y needs a value for card and hold, which never parse it; x is always parsed before it is
        // read.
        int x, y = 0;
        if (words.Length < 2 || !int.TryParse(words[1], out x) || (words[0] == "sector" && (words.Length < 3 || !int.TryParse(words[2], out y))))
        {
            Console.WriteLine("usage: sector X Y, card N, hold N");
            return;
        }
        RectCell cell = board == null || words[0] != "sector" ? null : board.GetCell(x, y);
        // N counts from 1: card 0 or a number past the hand's size finds nothing.
        CardObject card = cardManager == null || words[0] == "sector" || x < 1 || x > cardManager.handCardObjects.Count ? null : cardManager.handCardObjects[x - 1];
        tk2dUIItem item = cell != null ? cell.cardObject.uiItem : card != null ? card.uiItem : null;
        if (item == null)
        {
            Console.WriteLine("nothing there");
        }
        else if (words[0] == "hold")
        {
            item.SimulatePress(true);
            // A second is past CardManager's half-second hold, so a hold in Playing state discards
            // the card for its resource.
            Host.Run(1f);
            item.SimulatePress(false);
        }
        else
        {
            item.SimulateClick();
        }
    }

    // the sectors (marked: a tap there acts now), the hand's cards and the buttons
    static void PrintTaps()
    {
        Console.WriteLine("---- taps ----");
        Board board = UnityEngine.Object.FindObjectOfType<Board>();
        CardManager cardManager = UnityEngine.Object.FindObjectOfType<CardManager>();
        foreach (RectCell cell in board == null ? new List<RectCell>() : board.AllCells())
        {
            // Empty sectors that are not marked are left out.
            if (cell.GetCardType() != CardType.None || cell.highlight.enabled)
            {
                Console.WriteLine("sector {0} {1}: {2}{3}", cell.point.x, cell.point.y, cell.cardObject.titleText.text, cell.highlight.enabled ? " (marked)" : "");
            }
        }
        for (int i = 0; cardManager != null && i < cardManager.handCardObjects.Count; i++)
        {
            Console.WriteLine("card {0}: {1} (hold: {2})", i + 1, cardManager.handCardObjects[i].titleText.text, cardManager.handCardObjects[i].discardResourceType);
        }
        // A name shared by several buttons is listed once.
        foreach (string button in Host.Buttons().Where(x => x != "uiItem").Distinct())
        {
            Console.WriteLine("tap " + button);
        }
    }
}
