using UnityEngine;
using Xunit;

/// <summary>The lobby: players, the host's role cards, rewards, the start, leaving.</summary>
public class LobbyTests : Play
{
    [Fact]
    public void The_host_adds_selects_and_removes_cards_and_start_needs_one_card_a_player()
    {
        GameServer.Player[] players = Lobby(1);
        string screen = Screen;
        Assert.Contains("Name: " + players[0].name + "\n      HostMark: host", screen);
        Assert.Contains("Name: " + players[1].name + "\n", screen);
        Assert.DoesNotContain("Name: " + players[1].name + "\n      HostMark", screen);
        Do("press LobbyManager.AddRole 6", "press LobbyManager.AddRole 2", "press LobbyManager.AddRole 5", "wait 0.1");
        Assert.Contains("StartGameButton: Start (disabled)", Screen);
        Do("tap Sheriff", "wait 0.1", "press LobbyManager.RemoveSelectedRole", "wait 0.1");
        Assert.DoesNotContain("Sheriff", Screen);
        Assert.Equal(2, Page("GetLobbyRoles.php?lobbyId=" + players[0].lobbyId).Split("roleType").Length - 1);
        Assert.Contains("StartGameButton: Start\n", Screen);

        Assert.Contains("DetailsName: Doctor", Do("hold Doctor 0.4"));
        Wait(0.1);
        Assert.DoesNotContain("RoleDetails", Screen);
    }

    [Fact]
    public void Rewards_bring_the_language_button_and_the_special_cards()
    {
        GameServer.Player me = LoggedIn();
        Do("press StartManager.CreateGame", "type LobbyNameField room" + me.id, "press StartManager.CreateGameIndeed", "wait 0.2");
        Do("press LobbyManager.ChangeAddRole");
        Assert.DoesNotContain("ButtonRomana", Screen);
        Assert.DoesNotContain("SpecialRoles", Screen);
        Do("key Escape", "wait 0.1");
        me.rewards.hasRomanian = me.rewards.hasArsonist = true;
        LoggedIn(me.name);
        Do("press StartManager.CreateGame", "type LobbyNameField room" + me.id, "press StartManager.CreateGameIndeed", "wait 0.2");
        Do("press LobbyManager.ChangeAddRole", "press LobbyManager.AddRole 5", "wait 0.1");
        Assert.Contains("AddRole17: 17 Arsonist", Screen);
        Assert.DoesNotContain("AddRole18", Screen);
        Assert.Contains("RoleName: Politist", Screen);
        Do("press LobbyManager.ChangeLanguage");
        Assert.Contains("RoleName: Sheriff", Screen);
        Assert.Contains("Language: English", Screen);
        Do("press LobbyManager.ChangeLanguage", "key Escape", "wait 0.2");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.Contains("CreateGameLabel: Creeaza joc", Screen);
    }

    [Fact]
    public void Start_counts_down_and_opens_the_game_and_the_back_key_leaves()
    {
        GameServer.Player[] players = Lobby(1);
        Do("press LobbyManager.AddRole 6", "press LobbyManager.AddRole 2", "press LobbyManager.StartGame");
        Assert.Contains("\"started\":true", Page("GetLobbyState.php?lobbyId=" + players[0].lobbyId));
        Assert.True(Shows("StartingTimer: Starting in", 5));
        Assert.True(Until(() => Engine.CurrentScene == 3, 12));
        Assert.Contains(new[] { 2, 6 }, r => r == Server.Account(players[1].name).role);

        GameServer.Player[] again = Lobby(1);
        Do("key Escape", "wait 0.1");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.Equal(0, again[0].lobbyId);
        Assert.True(again[1].host);

        // Back in as a guest who sees two cards; the host leaves, and the guest hosts and adds a third.
        Page("AddLobbyRole.php?lobbyId=" + again[1].lobbyId + "&role=6");
        Page("AddLobbyRole.php?lobbyId=" + again[1].lobbyId + "&role=2");
        Do("press StartManager.OpenJoinGamePanel", "type JoinNameField room" + again[0].id, "press StartManager.JoinGame");
        Assert.True(Until(() => Engine.CurrentScene == 2 && Stuff.rolesList.values.Length == 2, 10));
        Page("LeaveLobby.php?id=" + again[1].id + "&lobbyId=" + again[1].lobbyId + "&host=True");
        Assert.True(Until(() => Stuff.player.host, 10));
        Wait(0.1);
        Assert.Equal("", Do("press LobbyManager.AddRole 5"));
        Assert.True(Shows("Sheriff", 2));
    }

    [Fact]
    public void Leaving_the_lobby_when_the_app_is_paused_or_quit()
    {
        GameServer.Player[] players = Lobby(1);
        Do("pause");
        Assert.Equal(0, players[0].lobbyId);
        Assert.True(players[1].host);
        Page("JoinLobby.php?lobbyName=\"room" + players[0].id + "\"&id=\"" + players[0].id + "\"");
        Stuff.player.lobbyId = players[0].lobbyId;
        Do("quit");
        Assert.True(Engine.Quitting);
        Assert.Equal(0, players[0].lobbyId);
    }
}
