/*
 * Two tests play the quick-start variant: each starts a race with --quick and fixed seeds, so the
 * dice values asserted are the ones those seeds give. Turns are driven by clicks, with waits in
 * game time between rolls so that walks can finish.
 */
using System.Text.RegularExpressions;
using Xunit;

// Job 12, the quick-start game on Route.
public class QuickStartTests : Players
{
    [Fact]
    public void PiecesGetColoursDiceWalkBonusSquaresJumpAndSixtyEightWins()
    {
        var (a, b) = Race(48, 2, "--time-scale 20 --quick");
        // Reads the colour of a's icon, then looks at b's screen until a piece sprite in that same
        // colour shows; Escape stops the brackets and dots of the colour text from acting as
        // pattern syntax.
        string colour = Regex.Match(a.Look("DisplayIcon"), @"DisplayIcon .* colour (.*)").Groups[1].Value;
        b.Look(Regex.Escape("sprite piece colour " + colour));
        // b rolls first while it is player 1's turn, so its click is refused.
        b.Send("click RollDiceButton");
        b.WaitFor("DiceResult: Its Player 1 Turn");
        a.Send("click RollDiceButton");
        a.WaitFor("DiceResult: Dice Roll is 6");
        b.Send("wait 3", "click RollDiceButton");
        b.WaitFor("DiceResult: Dice Roll is");
        a.Send("wait 3", "click RollDiceButton");
        a.WaitFor("DiceResult: Dice Roll is 4");
        // The piece stands at x 8 after a's rolls of 6 and 4, bonus squares included.
        a.Look(@"Piece\(Clone\) at \(8, -1, 0\)");
        // b is passed first, so b makes the first roll from here.
        var (winner, loser) = PlayUntilWon(b, a);
        winner.Printed("DiceResult: You Have Won");
        loser.Printed("has won");
    }

    [Fact]
    public void APlayerWhoJoinsMidGameTakesTheNextTurnOnEveryScreen()
    {
        var (a, b) = Race(48, 2, "--time-scale 20 --quick");
        a.Send("click RollDiceButton");
        a.WaitFor("DiceResult: Dice Roll is");
        // c joins after a has rolled once; b then rolls, and a's next roll hands the turn to
        // player 3.
        RunningProgram c = Lobby(3, "--time-scale 20 --quick");
        c.Send("type JoinInput r", "click JoinButton");
        c.WaitFor("scene: CarGame");
        b.Send("wait 1", "click RollDiceButton");
        b.WaitFor("DiceResult: Dice Roll is");
        a.Send("wait 10", "click RollDiceButton");
        a.WaitFor("DiceResult: Its Player 3 Turn");
        c.Send("click RollDiceButton");
        c.WaitFor("DiceResult: Dice Roll is");
    }
}
