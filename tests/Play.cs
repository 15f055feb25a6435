using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One engine world for every test, driven through the host's scenes and input lines, against the
/// server stand-in on a free port of 127.0.0.1.
/// </summary>
public abstract class Play
{

    protected static readonly GameServer.Server Server = new GameServer.Server();
    static readonly string Site;
    static readonly HttpClient Http = new HttpClient();
    static int names;

    static Play()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server.Start(port);
        Site = "http://127.0.0.1:" + port + "/";
        Environment.SetEnvironmentVariable("GAME_SERVER", Site);
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + port);
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
    }

    protected Play()
    {
        UnityEngine.Engine.Reset();
        Role.Roles = 0;
        AdManager.adReady = false;
        File.Delete("PlayerPrefs.txt");
    }

    protected static string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(Commands.Run)).Trim();
    }

    protected static string Screen
    {
        get { return Commands.Screen(); }
    }

    protected static void Wait(double seconds)
    {
        Commands.Wait(seconds);
    }

    /// <summary>Runs frames until done holds, for at most some seconds; tells whether it held.</summary>
    protected static bool Until(Func<bool> done, double seconds = 10)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Commands.Frame();
        }
        return done();
    }

    protected static bool Shows(string text, double seconds = 10)
    {
        return Until(() => Screen.Contains(text), seconds);
    }

    /// <summary>Calls a page of the server for another player.</summary>
    protected static string Page(string url)
    {
        return Http.GetStringAsync(Site + url).Result;
    }

    protected static string NewName()
    {
        return "user" + Interlocked.Increment(ref names);
    }

    protected static PrivateStuff Stuff
    {
        get { return UnityEngine.Object.FindObjectOfType<PrivateStuff>(); }
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Starts the game: the loader, then the start screen.</summary>
    protected static void Boot()
    {
        Engine.Reset();
        Commands.Boot();
        Assert.True(Until(() => Engine.CurrentScene == 1 && Find<StartManager>() != null, 5));
        Wait(0.2);
    }

    /// <summary>A player with an account whose name and password are saved, so the game logs in by itself.</summary>
    protected static GameServer.Player LoggedIn(string name = null)
    {
        name ??= NewName();
        Page("Register.php?name=\"" + name + "\"&pass=\"secret\"");
        PlayerPrefs.SetString("User", name);
        PlayerPrefs.SetString("Pass", "secret");
        Boot();
        return Server.Account(name);
    }

    /// <summary>A logged-in host in its new lobby, with bots joined through the server's pages.</summary>
    protected static GameServer.Player[] Lobby(int bots)
    {
        GameServer.Player me = LoggedIn();
        Do("press StartManager.CreateGame", "type LobbyNameField room" + me.id, "press StartManager.CreateGameIndeed");
        Assert.True(Until(() => Engine.CurrentScene == 2, 2));
        GameServer.Player[] players = new[] { me }.Concat(Enumerable.Range(0, bots).Select(i =>
        {
            string name = NewName();
            Page("Register.php?name=\"" + name + "\"&pass=\"secret\"");
            Page("JoinLobby.php?lobbyName=\"room" + me.id + "\"&id=\"" + Server.Account(name).id + "\"");
            return Server.Account(name);
        })).ToArray();
        Assert.True(Until(() => Stuff.playersList?.values.Length == bots + 1, 5));
        Wait(0.1);
        return players;
    }

    /// <summary>
    /// A started game: the player with the first role, bots with the others. The engine runs four
    /// times faster; the phase dates, which the scripts read from the clock, are written by the test.
    /// </summary>
    protected static GameServer.Player[] Game(params RoleType[] roles)
    {
        GameServer.Player[] players = Lobby(roles.Length - 1);
        Time.timeScale = 4;
        foreach (RoleType role in roles)
        {
            Do("press LobbyManager.AddRole " + (int)role);
        }
        Page("StartGame.php?lobbyId=" + players[0].lobbyId + "&time='" + Date(2.5) + "'");
        for (int i = 0; i < roles.Length; i++)
        {
            players[i].role = (int)roles[i];
        }
        Assert.True(Until(() => Find<GameManager>()?.ethans.Length == roles.Length, 10));
        return players;
    }

    static string Date(double seconds)
    {
        return DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
    }

    protected static void Phase(string page, GameServer.Player host, double seconds)
    {
        Page(page + "?lobbyId=" + host.lobbyId + "&time='" + Date(seconds) + "'");
    }

    protected static bool PhaseSet(string date, GameServer.Player host)
    {
        return Page("GetLobbyState.php?lobbyId=" + host.lobbyId).Contains("\"" + date + "\":\"2");
    }

    /// <summary>Ends the day now and waits until the player may act at night.</summary>
    protected static void ToNight(GameServer.Player host)
    {
        Phase("SetEndDayDate.php", host, 0);
        Assert.True(Until(() => Find<GameManager>().canUseActions, 10));
    }

    /// <summary>Ends the night as soon as the host has dated it, and waits for the dawn's results.</summary>
    protected static void ToDay(GameServer.Player host)
    {
        Assert.True(Until(() => PhaseSet("endNightDate", host), 10));
        Phase("SetEndNightDate.php", host, 0);
        Assert.True(Until(() => Find<GameManager>().canVote, 15));
    }

    protected static void Act(GameServer.Player player, GameServer.Player target, int which = 1)
    {
        Page("Target" + which + ".php?id=" + player.id + "&target=" + target.id);
    }

    protected static void Vote(GameServer.Player player, int target)
    {
        Page("Vote.php?id=" + player.id + "&target=" + target);
    }

    protected static Ethan Figure(GameServer.Player player)
    {
        return UnityEngine.Object.FindObjectsOfType<Ethan>().First(e => e.playerId == player.id);
    }
}
