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
}
