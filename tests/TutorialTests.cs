using UnityEngine;
using Xunit;

/// <summary>The tutorial: intro pages, the lobby tutorial, the tutorial game.</summary>
public class TutorialTests : Play
{
    [Fact]
    public void The_tutorial_runs_from_the_intro_through_the_lobby_and_the_game_back_to_the_start_screen()
    {
        LoggedIn();
        Time.timeScale = 4;
        Do("press StartManager.CreateGame", "type LobbyNameField tutorial", "press StartManager.CreateGameIndeed");
        Assert.Contains("TutorialPage0", Screen);
        Do("press StartTutorial.NextPage", "press StartTutorial.NextPage");
        Assert.Contains("TutorialPage2", Screen);
        Do("press StartTutorial.LobbyTutorial");
        Assert.True(Until(() => Engine.CurrentScene == 5, 2));
        Do("press LobbyTutorial.NextPage", "wait 0.1");
        Assert.Contains("Name: Ciorel", Screen);
        Do("press LobbyTutorial.NextPage");
        Assert.True(Shows("TutorialPage2", 5));
        Assert.Contains("Name: Greg2", Screen);
        foreach (RoleType role in new[] { RoleType.RandomTown, RoleType.Sheriff, RoleType.RandomMafia, RoleType.RandomMafia, RoleType.Escort })
        {
            Do("press LobbyTutorial.AddRole " + (int)role);
        }
        Wait(0.5);
        Assert.Contains("TutorialPage2", Screen);
        Do("press LobbyTutorial.AddRole " + (int)RoleType.Jailor);
        Assert.True(Shows("TutorialPage3", 2));
        Do("tap Random Mafia", "wait 0.1", "press LobbyTutorial.RemoveSelectedRole", "press LobbyTutorial.AddRole " + (int)RoleType.NeutralEvil);
        Assert.True(Shows("TutorialPage5", 5));
        Do("press LobbyTutorial.StartGame");
        Assert.True(Shows("StartingTimer: Starting in", 2));
        Assert.True(Until(() => Engine.CurrentScene == 6, 10));
        Assert.True(Shows("NameLabel: Duck Thor", 2));
        Assert.Contains("RoleName: Escort", Screen);
        Assert.True(Shows("TownWonPanel: Town won", 5));
        Assert.True(Until(() => Engine.CurrentScene == 1, 10));
    }
}
