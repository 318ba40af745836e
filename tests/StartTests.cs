/*
 * Checks that a new game reaches round one with the colony ship in the centre, a human homeworld,
 * a player deck, face-down cards on every empty cell and a save already written. It also drives
 * the console Example program with scripted input and checks the text it prints.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameSceneReachesRoundOne()
    {
        Game game = StartGame();
        Assert.Equal(string.Format("Round 1/{0}", game.finalRound), game.roundText.text);
        Board board = Singleton<Board>.Instance;
        Assert.Equal(CardType.ColonyShip, board.GetCenterCell().GetCardType());
        Assert.Equal(1, board.GetCenterCell().NumColonists());
        Assert.Contains(board.AllCells(), c => RaceManager.GetAllHomeworldsForRace(RaceType.Human).Contains(c.GetCardType()));
        Assert.NotEmpty(Singleton<CardManager>.Instance.playerDeck);
        Assert.All(board.AllCells().Where(c => c.GetCardType() == CardType.None), c => Assert.NotEqual(CardType.None, c.faceDownCardType));
        Assert.True(QuickSaveManager.SaveExists());
        Assert.Contains(Screen(), t => t.Contains("Round 1"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ExampleStartsAtTheMenuAndAnswersAnIncompleteLineWithItsUsage()
    {
        // The real console streams are kept and restored in finally, so a throw from Main cannot
        // leave later tests reading or writing the test's own streams.
        TextWriter output = Console.Out;
        TextReader input = Console.In;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        // show and hide lack a screen and wait lacks a number, which brings out the usage lines.
        // The tap and the two-second wait then start a game, and screen prints its text.
        Console.SetIn(new StringReader("show\nhide\nwait\nwait soon\ntap MainMenu LoadGame\nwait 2\nscreen\n"));
        try
        {
            Example.Main();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetIn(input);
        }
        Assert.Contains("usage: show SCREEN, hide SCREEN", printed.ToString());
        Assert.Contains("usage: wait SECONDS", printed.ToString());
        Assert.Contains(string.Format("Round 1/{0}", Singleton<Game>.Instance.finalRound), printed.ToString());
    }
}
