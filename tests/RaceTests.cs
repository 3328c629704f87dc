/*
 * Each test builds a two-player race through Players.Race with chosen seeds. It then clicks the
 * dice, inventory slots and targets on one host and checks the lines or look output of the other,
 * so each rule is seen both where it is acted and where it is shown. Tests that pass --time-scale
 * 1 need a walk still running when the next command arrives.
 */
using Xunit;

// Jobs 5 to 11, the race. The seeds fix each host's dice: after the car die, one roll a turn.
public class RaceTests : Players
{
    [Fact]
    public void TheDiePicksACarShownOnEveryScreen()
    {
        var (a, b) = Race(1, 1);
        // b rolls out of turn and is told whose turn it is.
        b.Send("click RollDiceButton");
        b.WaitFor("DiceResult: Its Player 1 Turn");
        a.Send("click RollDiceButton");
        a.WaitFor("PlayerText: You are red Player1");
        b.WaitFor("Lap4: 1/3");
        // The pattern crosses lines with (.|\n)*, so one look checks both the board piece and its
        // clone.
        b.Look(@"Player1 at .* on Tile0 sprite redSprite(.|\n)*Piece\(Clone\) at \(-7, -1.5, 0\) on - sprite redSprite");
        // With both hosts on seed 1, b's first car roll matches a's and names the car already
        // taken, so b must roll again.
        b.Send("click RollDiceButton");
        b.WaitFor("DiceResult: Car already Taken, Roll Again");
        b.Send("click RollDiceButton");
        b.WaitFor("PlayerText: You are blue Player2");
        a.WaitFor("Lap3: 1/3");
    }

    [Fact]
    public void TheTurnPassesRoundThePlayers()
    {
        var (a, b) = Race(59, 5);
        TakeTurns(a, b, 2);
        // Printed is used for a because that line came before the wait TakeTurns already made on
        // a.
        a.Printed("PlayerTurnText: Player 2 turn");
        b.WaitFor("PlayerTurnText: Player 1 turn");
    }

    [Fact]
    public void APlayerWhoJoinsMidRaceTakesTheNextTurnOnEveryScreen()
    {
        var (a, b) = Race(59, 5);
        // After one roll it is b's turn; once c joins, b's roll hands the turn to player 3 instead
        // of back to player 1.
        TakeTurns(a, b, 1);
        RunningProgram c = Lobby(3);
        c.Send("type JoinInput r", "click JoinButton");
        c.WaitFor("scene: CarGame");
        b.Send("wait 1", "click RollDiceButton");
        a.WaitFor("PlayerTurnText: Player 3 turn");
        c.WaitFor("PlayerTurnText: Its Your Turn");
    }

    [Fact]
    public void ARollWalksThePieceToATileEveryGameKnows()
    {
        // At time scale 1 a piece is still walking when a's click arrives, so the roll is refused.
        var (a, b) = Race(59, 5, "--time-scale 1");
        TakeTurns(a, b, 4);
        a.Printed("DiceResult: Dice Roll is 1");
        a.Send("click RollDiceButton");
        a.WaitFor("DiceResult: Cant roll while player moving");
        // Each host sees the other's piece on the tile it reached.
        b.Look("Player1 at .* on Tile1 ");
        a.Look("Player2 at .* on Tile2 ");
    }

    [Fact]
    public void TilesGiveWeaponsAndMissedTurns()
    {
        var (a, b) = Race(59, 10);
        TakeTurns(a, b, 4);
        b.WaitFor("MissedTurnText: your turn is skipped 1 time");
        b.Look("Car4Slot1 .* sprite pistolSpr");
        // One more roll by a gives b the turn it has to skip.
        TakeTurns(a, b, 1);
        // A weapon click during the skip is refused, and the roll then spends the skipped turn.
        b.Send("click Car2Slot1");
        b.WaitFor("DiceResult: Cant use weapon because your turn was skipped");
        b.Send("click RollDiceButton");
        b.WaitFor("DiceResult: Turn Skipped Due to Effect, turn will start next time");
        a.WaitFor("Its Your Turn");
        a.Look("Car4Slot2 .* sprite rocketSpr");
    }

    [Fact]
    public void ThePlayerPastThreeLapsWins()
    {
        var (a, b) = Race(1, 2);
        // The winner's lap text reads Finished while the loser's stays at 3/3.
        var (winner, loser) = PlayUntilWon(a, b);
        winner.Printed(": Finished");
        loser.Printed(": 3/3");
        loser.Printed("has won");
        Assert.DoesNotContain("RollDiceButton", winner.Look());
    }

    [Fact]
    public void AimedWeaponsHitOrAreDodgedAndTellTheAttacker()
    {
        var (a, b) = Race(59, 5);
        TakeTurns(a, b, 4);
        a.Look("Car3Slot1 .* sprite rocketSpr(.|\n)*Player2 at .* on Tile2 ");
        // The first click picks a slot of another car and the second an empty slot; each is
        // refused in the order sent.
        a.Send("click Car3Slot1", "click Car4Slot2");
        a.WaitFor("DiceResult: Wrong player weapon");
        a.WaitFor("DiceResult: no weapon in selected slot");
        b.Send("click Car3Slot1");
        b.WaitFor("DiceResult: Not Your Turn To Use Weapon");

        // a's rocket hits b, which moves back from Tile2 to Tile1, and the used slot leaves b's
        // screen.
        a.Send("click Car4Slot1");
        a.WaitFor("DiceResult: Target Exists , pick player");
        a.Send("click Target(Clone)");
        a.WaitFor("DiceResult: Attack Hit!");
        b.Look("Player2 at .* on Tile1 ");
        Assert.DoesNotContain("Car4Slot1", b.Look());

        TakeTurns(a, b, 1);
        b.Look("Player1 at .* on Tile2 ");
        // a's screen shows its own roll of 6 joined to the dodge message with no separator.
        b.Send("click Car3Slot1", "click Target(Clone)");
        a.WaitFor("DiceResult: Dice Roll is 6You Dodged Attack!");
        b.WaitFor("DiceResult: Attack Failed, Enemy Dodged!");
    }

    [Fact]
    public void AHitOnAWalkingPieceMovesItBackOnceTheWalkEnds()
    {
        var (a, b) = Race(59, 5, "--time-scale 1");
        TakeTurns(a, b, 4);
        a.Look("Player1 at .* on Tile1 (.|\n)*Player2 at .* on Tile2 ");
        TakeTurns(a, b, 1);
        a.Look("Player1 at .* on Tile2 ");
        b.Send("click RollDiceButton");
        a.WaitFor("PlayerTurnText: Its Your Turn");
        // a fires as soon as its turn shows, while b's roll of 4 is still being walked at time
        // scale 1.
        a.Send("click Car4Slot1", "click Target(Clone)");
        b.WaitFor("DiceResult: Dice Roll is 4");
        a.Look("Player2 at .* on Tile4 ");
    }

    [Fact]
    public void ABombOnATileHitsTheRivalWhoStopsThere()
    {
        var (a, b) = Race(1, 22);
        TakeTurns(a, b, 4);
        a.Look("Car4Slot1 .* sprite nitroSpr(.|\n)*Player2 at .* on Tile1 ");
        // a sets a nitro bomb, shown on b's screen at x 3, and b's next target click finds nothing
        // to aim at.
        a.Send("click Car4Slot1", "click Target(Clone)");
        b.Look(@"Bomb\(Clone\) at \(3, 0, 0\) on - sprite nitroSpr");
        TakeTurns(a, b, 1);
        b.Send("click Car3Slot1");
        b.WaitFor("DiceResult: No Available Target");
        // b's roll stops on the bomb: b loses a turn and a is told of the hit.
        b.Send("click RollDiceButton");
        b.WaitFor("MissedTurnText: your turn is skipped 1 time");
        a.WaitFor("DiceResult: Attack Hit!");
        Assert.DoesNotContain("Bomb", a.Look());
        // (?s)^(?!.*Bomb) matches only a screen with no Bomb anywhere, so Look retries until the
        // bomb is gone from b's screen.
        b.Look("(?s)^(?!.*Bomb)");
    }
}
