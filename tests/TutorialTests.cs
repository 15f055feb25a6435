using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tutorial: intro pages, the lobby tutorial, the tutorial game.</summary>
public class TutorialTests : Play
{
    [Fact]
    public void The_tutorial_runs_from_the_intro_through_the_lobby_and_the_game_back_to_the_start_screen()
    {
        // Opened without the loader's PrivateStuff, the lobby tutorial goes back to the start screen.
        Engine.SceneBuilder = Scenes.Build;
        Do("load 5", "wait 0.1");
        Assert.Equal(1, Engine.CurrentScene);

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
        foreach (RoleType role in new[] { RoleType.RandomTown, RoleType.Sheriff, RoleType.RandomMafia, RoleType.RandomMafia, RoleType.Escort, RoleType.Doctor, RoleType.Jailor })
        {
            Do("press LobbyTutorial.AddRole " + (int)role);
        }
        Wait(0.5);
        Assert.Contains("TutorialPage2", Screen);
        // The card that was not asked for goes; no copy of the card after it stays behind.
        Do("tap Doctor", "wait 0.1", "press LobbyTutorial.RemoveSelectedRole");
        Assert.True(Shows("TutorialPage3", 2));
        Do("tap Random Mafia", "wait 0.1", "press LobbyTutorial.RemoveSelectedRole", "press LobbyTutorial.AddRole " + (int)RoleType.NeutralEvil);
        Assert.True(Shows("TutorialPage5", 5));
        Do("press LobbyTutorial.StartGame");
        Assert.True(Shows("StartingTimer: Starting in", 2));
        Assert.True(Until(() => Engine.CurrentScene == 6, 10));
        Assert.True(Shows("NameLabel: Duck Thor", 2));
        Assert.Contains("RoleName: Escort", Screen);
        Do(Pages(5));
        Assert.True(Shows("Text: Night in: ", 2));
        Assert.True(Shows("TutorialPage6", 10));
        Assert.True(Shows("NightCounter: Night 1", 5));
        Do(Pages(2));
        // The night's own lobby refresh comes 12 s (game time) in; a reader's pause lets it pass first.
        Do("tap Bob", "wait 0.1", "press TutorialGameManager.SelectForAction", "wait 2");
        Do(Pages(6));
        Assert.True(Shows("TutorialPage15", 10));
        Assert.True(Shows("Greg2 was jailed last night and didn't do his action.", 5));
        Do(Pages(9));
        Assert.True(Shows("VotesCount: 2", 1));
        Do(Pages(6));
        Assert.True(Shows("VotesCount: 3", 1));
        Assert.Contains("GuiltyButton: Guilty", Screen);
        Do(Pages(1));
        Assert.True(Shows("TombStone", 1));
        // The last pages run on the game clock and the day's end on the wall clock: both at one speed.
        Time.timeScale = 1;
        Do(Pages(2));
        Assert.True(Shows("It is too late to continue with voting today", 6));
        Assert.True(Until(() => Engine.CurrentScene == 1, 10));
        Assert.DoesNotContain("won", Screen);
    }

    static string[] Pages(int count)
    {
        return Enumerable.Repeat("press TutorialGameManager.NextPage", count).ToArray();
    }
}
