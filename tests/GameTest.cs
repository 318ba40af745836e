// The base of every test: one at a time, each from a freshly loaded scene, empty PlayerPrefs and the
// statics of the game's code as a new program has them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    /// <summary>
    /// Every settable static field of the game's assembly, paired with the value it held before any
    /// test ran.
    /// </summary>
    static readonly List<(FieldInfo field, object value)> statics = new List<(FieldInfo, object)>();

    /// <summary>
    /// Runs once, before the first test touches anything, so the snapshot holds the values a new
    /// program starts with.
    /// </summary>
    static GameTest()
    {
        Scenes.Register();
        // Open generic types are skipped because their static fields have no value until the type
        // is constructed, and reading one throws.
        foreach (Type type in typeof(Game).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Constants and readonly fields are never written back, so only fields a test
                // could reassign are kept.
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    // Copied at capture so that game code adding to a list later cannot change the
                    // snapshot.
                    statics.Add((field, Copy(field.GetValue(null))));
                }
            }
        }
    }

    static object Copy(object value)
    {
        // Generic lists get a shallow copy through their collection constructor, and their
        // elements stay shared. Every other value, including arrays and dictionaries, is kept by
        // reference.
        return value is IList list && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), list) : value;
    }

    protected static Game G => Singleton<Game>.Instance;
    protected static Board B => Singleton<Board>.Instance;
    protected static Player P => Singleton<Player>.Instance;
    protected static CardManager CM => Singleton<CardManager>.Instance;
    protected static PopupManager Pm => Singleton<PopupManager>.Instance;
    protected static RectCell C => B.GetCenterCell();
    /// <summary>
    /// The sector the tests read as the race's starting sector; they check the race's home card
    /// here.
    /// </summary>
    protected static RectCell Home => B.GetCell(3, 2);

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. Each restore
    /// copies the lists again, so one test's additions never reach the snapshot.
    /// </summary>
    protected GameTest()
    {
        Host.Reset();
        foreach ((FieldInfo field, object value) in statics)
        {
            field.SetValue(null, Copy(value));
        }
    }

    // the game scene as the menu's LoadGame starts it, run until its first turn has begun
    protected static Game StartGame(GameMode mode = GameMode.Ranked, RaceType race = RaceType.Human)
    {
        // These statics are set before the scene loads so that the new game reads them.
        Game.gameMode = mode;
        Game.currentRace = race;
        Host.LoadScene("game");
        Host.Run(1.5f);
        return Singleton<Game>.Instance;
    }

    protected static List<string> Screen()
    {
        return Host.ScreenText();
    }

    protected static bool OnScreen(string text)
    {
        return Host.ScreenText().Any(x => x.Contains(text));
    }

    // the one popup showing, tapped on the button that the popup sends the message for
    protected static void TapPopup(string message)
    {
        Popup popup = Singleton<PopupManager>.Instance.mCurrentPopup;
        // Fails with the button's name rather than a null reference when no popup is up.
        Assert.True(popup != null, "no popup to tap " + message);
        popup.gameObject.SendMessage(message);
        // One frame lets the tap take effect, including any queued popup coming up, before the
        // test reads the screen.
        Host.Frame();
    }

    // a tap on a sector of the board, or on the hand's i-th card (or a hold on it), through its 2D Toolkit item
    protected static void Tap(RectCell cell)
    {
        cell.cardObject.uiItem.SimulateClick();
        Host.Frame();
    }

    // a colonist selected on the sector, then activated there
    protected static void Activate(RectCell cell)
    {
        Tap(cell);
        Tap(cell);
    }

    protected static void TapCard(int i, float hold = 0f)
    {
        tk2dUIItem item = Singleton<CardManager>.Instance.handCardObjects[i].uiItem;
        // The press is held for the given seconds of play. A hold of 0 is a plain tap.
        item.SimulatePress(true);
        Host.Run(hold);
        item.SimulatePress(false);
        Host.Frame();
    }

    // a sector of the board given a card and ready colonists
    protected static RectCell Put(int x, int y, CardType type, int colonists = 0)
    {
        RectCell cell = Singleton<Board>.Instance.GetCell(x, y);
        cell.SetCardType(type);
        cell.SpawnColonists(colonists, true, true);
        return cell;
    }

    // the sectors marked on the board
    protected static void Lit(params RectCell[] cells)
    {
        // Both sides are sorted by name, so order doesn't matter. With no arguments this asserts
        // that no sector is marked.
        Assert.Equal(cells.OrderBy(c => c.name), Singleton<Board>.Instance.AllCells().Where(c => c.highlight.enabled).OrderBy(c => c.name));
    }

    // Escape in a game: its menu popup shows after a short delay
    protected static void Escape()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.3f);
    }

    protected static void DismissAllPopups()
    {
        // At most 20 dismissals, so a popup that keeps coming back cannot loop forever. After 20
        // this returns with a popup still up.
        for (int i = 0; i < 20 && Singleton<PopupManager>.Instance.IsShowingPopup(); i++)
        {
            Singleton<PopupManager>.Instance.DismissPopup();
            Host.Frame();
        }
    }
}
