using Xunit;

// Jobs 1 to 4: connect, create a room, join it, start the race.
public class LobbyTests : Players
{
    [Fact]
    public void ConnectingOpensTheLobbyAndWithoutServerLogsAnError()
    {
        // Each Host call starts a new process: this one finds no server and logs the error, while
        // the one started after the server reaches the lobby.
        Host(1).WaitFor("Error: Cannot connect");
        StartServer();
        Host(1).WaitFor("scene: Lobby");
    }

    [Fact]
    public void TheCreatorIsMasterAndSeesTheStartButton()
    {
        StartServer();
        RunningProgram a = Lobby(1);
        Assert.DoesNotContain("button StartButton", a.Look());
        a.Send("type CreateInput r", "click CreateButton");
        a.WaitFor("StatusText: Master Is connected and Ready");
        Assert.Contains("button StartButton", a.Look());
    }

    [Fact]
    public void JoiningAndLeavingAreAnnounced()
    {
        StartServer();
        RunningProgram a = Lobby(1);
        a.Send("type CreateInput r", "click CreateButton");
        RunningProgram b = Lobby(2);
        // The failed join comes first, so the same host shows it can still join the right room
        // after the error.
        b.Send("type JoinInput nowhere", "click JoinButton", "type JoinInput r", "click JoinButton");
        b.WaitFor("Error: No room named nowhere");
        b.WaitFor("StatusText: You Are Connected");
        // The status text joins the join message and the count with no separator.
        a.WaitFor("StatusText: Player 2 has JOINEDTotal Players = 2");
        Assert.DoesNotContain("button StartButton", b.Look());
        b.Send("quit");
        a.WaitFor("StatusText: Player 2 has LEFTTotal Players = 1");
    }

    [Fact]
    public void StartLoadsTheRaceForEveryoneInTheRoomAndForLaterJoiners()
    {
        // Race leaves a and b in a started race; c joins room r afterwards and still gets the race
        // scene.
        Race(1, 2);
        RunningProgram c = Lobby(3);
        c.Send("type JoinInput r", "click JoinButton");
        c.WaitFor("scene: CarGame");
    }
}
