using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One program started from the build output: the server stand-in or one player's host.
public sealed class RunningProgram : IDisposable
{
    /// <summary>
    /// The host process whose input gets the commands and whose output fills lines.
    /// </summary>
    private readonly Process process;
    /// <summary>
    /// Every non-null line from both streams, in the order the read events ran; the list itself is
    /// the lock and the wait signal.
    /// </summary>
    private readonly List<string> lines = new List<string>();
    /// <summary>
    /// Index of the first line WaitFor has not checked yet; each match moves it past the matched
    /// line, so a later WaitFor never finds the same line again.
    /// </summary>
    private int cursor;

    public RunningProgram(string dll, string arguments)
    {
        // The DLL is looked for beside the test assembly and run with dotnet, with all three
        // streams redirected so commands can be written and output read.
        process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + arguments)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        // Both streams feed one list, so a wait matches stderr log lines and stdout screen lines
        // alike.
        process.OutputDataReceived += (sender, e) => Add(e.Data);
        process.ErrorDataReceived += (sender, e) => Add(e.Data);
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    private void Add(string line)
    {
        lock (lines)
        {
            // A null line marks the end of a stream; it is not stored but still wakes waiters so
            // they recheck the deadline.
            if (line != null)
            {
                lines.Add(line);
            }
            Monitor.PulseAll(lines);
        }
    }

    public void Send(params string[] commands)
    {
        foreach (string command in commands)
        {
            process.StandardInput.WriteLine(command);
        }
    }

    // The next printed line that holds the text.
    public string WaitFor(string text)
    {
        return Next(ref cursor, text);
    }

    /// <summary>
    /// Scans from the given index, advancing it past each checked line, and returns the first line
    /// holding the text; otherwise it waits for more lines until 30 seconds have passed, then fails
    /// showing the last 60 lines.
    /// </summary>
    private string Next(ref int from, string text)
    {
        DateTime deadline = DateTime.UtcNow.AddSeconds(30);
        lock (lines)
        {
            while (true)
            {
                while (from < lines.Count)
                {
                    string line = lines[from++];
                    if (line.Contains(text))
                    {
                        return line;
                    }
                }
                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    throw new XunitException("No line with " + text + " in:\n" + string.Join("\n", lines.TakeLast(60)));
                }
                // Wait gives up the lock while blocked, which lets Add append a line and pulse.
                Monitor.Wait(lines, left);
            }
        }
    }

    // A line ever printed that holds the text.
    public string Printed(string text)
    {
        // A local index from zero leaves WaitFor's cursor where it was.
        int from = 0;
        return Next(ref from, text);
    }

    /// <summary>
    /// Answers at once from the lines so far, without waiting or moving any index.
    /// </summary>
    public bool Seen(string text)
    {
        lock (lines)
        {
            return lines.Any(l => l.Contains(text));
        }
    }

    // What the screen shows, looked at again until it matches the pattern.
    public string Look(string pattern = "")
    {
        // The default empty pattern matches any screen, so the first look is returned; otherwise a
        // new look is asked for until one matches, failing on the 301st.
        for (int tries = 0; ; tries++)
        {
            int from;
            lock (lines)
            {
                // Only lines printed after this point count, so the reply to an earlier look is
                // never taken for this one.
                from = lines.Count;
            }
            Send("look");
            List<string> shown = new List<string>();
            while (shown.LastOrDefault() != "look done")
            {
                // Every reply line holds "look ", including the final "look done", which ends the
                // loop.
                shown.Add(Next(ref from, "look "));
            }
            string screen = string.Join("\n", shown);
            if (Regex.IsMatch(screen, pattern))
            {
                return screen;
            }
            Assert.True(tries < 300, "No look matches " + pattern + " in:\n" + screen);
        }
    }

    public void Dispose()
    {
        // Kill(true) also ends any processes the program started.
        process.Kill(true);
        process.Dispose();
    }
}

// The server stand-in on a port of its own, and one host per player.
public abstract class Players : IDisposable
{
    private readonly List<RunningProgram> started = new List<RunningProgram>();
    private readonly int port;

    protected Players()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
    }

    private RunningProgram Start(string dll, string arguments)
    {
        RunningProgram program = new RunningProgram(dll, arguments);
        started.Add(program);
        return program;
    }

    protected void StartServer()
    {
        // Waiting for "listening" means hosts started afterwards find the server up.
        Start("PhotonServer.dll", "--port " + port).WaitFor("listening");
    }

    protected RunningProgram Host(int seed, string options = "--time-scale 20")
    {
        // Every host gets this fixture's port, its seed and the options; the default runs game
        // time 20 times faster.
        return Start("Host.dll", "--port " + port + " --seed " + seed + " " + options);
    }

    protected RunningProgram Lobby(int seed, string options = "--time-scale 20")
    {
        RunningProgram host = Host(seed, options);
        host.WaitFor("scene: Lobby");
        return host;
    }

    // Two players in room "r", the race started and its first turn shown.
    protected (RunningProgram, RunningProgram) Race(int seedA, int seedB, string options = "--time-scale 20")
    {
        // a creates room r and becomes master before b joins, and only then is StartButton clicked
        // on a.
        StartServer();
        RunningProgram a = Lobby(seedA, options);
        a.Send("type CreateInput r", "click CreateButton");
        a.WaitFor("StatusText: Master Is connected and Ready");
        RunningProgram b = Lobby(seedB, options);
        b.Send("type JoinInput r", "click JoinButton");
        a.WaitFor("has JOINED");
        a.Send("click StartButton");
        // With --quick the wait is for the CarGame scene instead of the turn texts.
        a.WaitFor(options.Contains("--quick") ? "scene: CarGame" : "PlayerTurnText: Its Your Turn");
        b.WaitFor(options.Contains("--quick") ? "scene: CarGame" : "PlayerTurnText: Player 1 turn");
        return (a, b);
    }

    // Rolls in turn, a first, each roll waiting until the next player's turn shows.
    protected static void TakeTurns(RunningProgram a, RunningProgram b, int rolls)
    {
        // Even rolls go to a and odd to b; for example three rolls are a, b, a, leaving b's turn
        // shown. Each WaitFor uses the cursor, so every turn text is matched once.
        for (int roll = 0; roll < rolls; roll++)
        {
            (roll % 2 == 0 ? a : b).Send("click RollDiceButton");
            (roll % 2 == 0 ? b : a).WaitFor("PlayerTurnText: Its Your Turn");
        }
    }

    // Each rolls in turn, a few seconds of game time after the last roll, until one has won.
    protected static (RunningProgram, RunningProgram) PlayUntilWon(RunningProgram a, RunningProgram b)
    {
        // The look and its "look done" wait make sure the roller's host has handled the roll
        // before Seen is checked; the first argument rolls first, and the winner is returned
        // first.
        for (int roll = 0; !a.Seen("You Have Won") && !b.Seen("You Have Won"); roll++)
        {
            Assert.True(roll < 300, "nobody won");
            RunningProgram roller = roll % 2 == 0 ? a : b;
            roller.Send("wait 6", "click RollDiceButton", "look");
            roller.WaitFor("look done");
        }
        return a.Seen("You Have Won") ? (a, b) : (b, a);
    }

    public void Dispose()
    {
        // Kills every program this fixture started, server and hosts alike.
        started.ForEach(p => p.Dispose());
    }
}
