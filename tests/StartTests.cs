/*
 * Exercises the start screen through the Play harness. Page calls seed server state such as
 * accounts and lobbies, Boot or LoggedIn start the game, and Do drives fields and buttons by name
 * while Screen and Shows read the visible text. Each test makes fresh names with NewName, so
 * accounts and lobbies don't clash with earlier ones. The certificate test calls Internet's
 * callback directly, and other checks read what the game saved in PlayerPrefs.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Xunit;

/// <summary>The start screen: accounts, lobbies by name, codes, the IP panel, the name field.</summary>
public class StartTests : Play
{
    [Fact]
    public void The_loader_opens_the_start_screen_and_a_saved_account_logs_in_by_itself()
    {
        GameServer.Player account = LoggedIn();
        // Scene 1 is the start screen, reached without the login panel because the saved account
        // logs in.
        Assert.Equal(1, Engine.CurrentScene);
        Assert.Equal(account.id, Stuff.player.id);
        Assert.Contains("DisplayName [" + account.name + "]", Screen);
        Assert.DoesNotContain("LoginPanel", Screen);
    }

    [Fact]
    public void Register_refuses_short_names_and_passwords_and_taken_names_then_shows_the_tutorial()
    {
        string taken = NewName();
        // Registering the name through the server page first makes the later attempt hit the
        // taken-name path.
        Page("Register.php?name=\"" + taken + "\"&pass=\"secret\"");
        Boot();
        Assert.Contains("LoginPanel", Screen);
        // The password is long enough, so the three-letter name alone triggers NameTooShort.
        Do("type UserField abc", "type PassField secret", "press StartManager.Register");
        Assert.Contains("NameTooShort", Screen);
        Do("type UserField " + taken, "type PassField abc", "press StartManager.Register");
        Assert.Contains("PasswordTooShort", Screen);
        // Only the password changes; UserField still holds the taken name from the step before.
        Do("type PassField secret", "press StartManager.Register");
        Assert.Contains("RegisterError: This name is taken", Screen);
        string name = NewName();
        Do("type UserField " + name, "type PassField secret", "press StartManager.Register");
        Assert.Equal(name, Stuff.player.name);
        Assert.Contains("TutorialPage0", Screen);
        // The registered name is saved under the User key.
        Assert.Equal(name, PlayerPrefs.GetString("User"));
    }

    [Fact]
    public void Login_refuses_a_wrong_password_and_change_user_forgets_the_account()
    {
        string name = NewName();
        Page("Register.php?name=\"" + name + "\"&pass=\"secret\"");
        Boot();
        Do("type UserField " + name, "type PassField wrong1", "press StartManager.Login");
        Assert.Contains("LoginError", Screen);
        Do("type PassField secret", "press StartManager.Login");
        Wait(0.1);
        Assert.Equal(name, Stuff.player.name);
        Assert.DoesNotContain("LoginPanel", Screen);
        Do("press StartManager.ChangeUser");
        Assert.Contains("LoginPanel", Screen);
        // ChangeUser empties the saved User key.
        Assert.Equal("", PlayerPrefs.GetString("User"));

        // A password's reserved characters travel as they are: "secret#2" is not "secret#1".
        Do("type UserField " + NewName(), "type PassField secret#1", "press StartManager.Register", "press StartManager.ChangeUser");
        // After Register and ChangeUser the new name stays in UserField, so only the password
        // differs: secret#2 must leave User empty and secret#1 must fill it.
        Do("type PassField secret#2", "press StartManager.Login");
        Assert.Equal("", PlayerPrefs.GetString("User"));
        Do("type PassField secret#1", "press StartManager.Login");
        Assert.NotEqual("", PlayerPrefs.GetString("User"));
    }

    [Fact]
    public void An_untrusted_or_mismatched_server_certificate_is_refused()
    {
        using RSA key = RSA.Create(2048);
        // The certificate is valid from a day ago to a day ahead, so its dates cannot be the cause
        // of refusal; only the self-signed chain and the reported policy errors are.
        X509Certificate2 selfSigned = new CertificateRequest("CN=game-server.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        X509Chain chain = new X509Chain();
        // Build's return value is not checked; the callback receives the chain as it stands.
        chain.Build(selfSigned);
        Assert.False(Internet.MyRemoteCertificateValidationCallback(null, selfSigned, chain, SslPolicyErrors.RemoteCertificateChainErrors));
        // An empty chain with only a name mismatch must be refused as well.
        Assert.False(Internet.MyRemoteCertificateValidationCallback(null, selfSigned, new X509Chain(), SslPolicyErrors.RemoteCertificateNameMismatch));
    }

    [Fact]
    public void Create_refuses_a_taken_name_opens_the_tutorial_and_takes_codes()
    {
        GameServer.Player other = LoggedIn();
        // Deriving the lobby name from the player id keeps it distinct for each player.
        string taken = "room" + other.id;
        Page("CreateLobby.php?name=\"" + taken + "\"&id=\"" + other.id + "\"");
        GameServer.Player me = LoggedIn();
        Do("press StartManager.CreateGame", "type LobbyNameField " + taken, "press StartManager.CreateGameIndeed");
        Assert.Contains("LobbyAlreadyExists", Screen);
        // A leading # makes the field a code instead of a lobby name, and an unregistered code
        // opens the message panel.
        Do("type LobbyNameField #free", "press StartManager.CreateGameIndeed");
        Assert.Contains("Message: This code is not valid.", Screen);
        Assert.False(Stuff.rewards.hasRomanian);
        // The code ro plus the id grants hasRomanian; entering it after # sets that reward on
        // Stuff.rewards.
        Server.AddCode("ro" + me.id, "hasRomanian");
        Do("press StartManager.CloseMessagePanel", "type LobbyNameField #ro" + me.id, "press StartManager.CreateGameIndeed");
        Assert.True(Stuff.rewards.hasRomanian);
        // The name tutorial opens the tutorial pages instead of creating a lobby.
        Do("type LobbyNameField tutorial", "press StartManager.CreateGameIndeed");
        Assert.Contains("TutorialPage0", Screen);
        Do("press StartManager.CreateGame", "type LobbyNameField room" + me.id, "press StartManager.CreateGameIndeed");
        // Scene 2 is the lobby; the creator becomes host and shares the lobby id recorded for me.
        Assert.True(Until(() => Engine.CurrentScene == 2, 2));
        Assert.True(Stuff.player.host);
        Assert.Equal(me.lobbyId, Stuff.player.lobbyId);
    }

    [Fact]
    public void Join_refuses_an_unknown_lobby_and_enters_a_known_one()
    {
        GameServer.Player host = LoggedIn();
        Page("CreateLobby.php?name=\"room" + host.id + "\"&id=\"" + host.id + "\"");
        LoggedIn();
        // An unknown name keeps the player on the start screen with LobbyDoesntExist.
        Do("press StartManager.OpenJoinGamePanel", "type JoinNameField nowhere", "press StartManager.JoinGame");
        Assert.Contains("LobbyDoesntExist", Screen);
        Do("type JoinNameField room" + host.id, "press StartManager.JoinGame");
        Assert.True(Until(() => Engine.CurrentScene == 2, 2));
        Assert.Equal(host.lobbyId, Stuff.player.lobbyId);
        // A player who joins enters the host's lobby but is not host.
        Assert.False(Stuff.player.host);
    }

    [Fact]
    public void The_name_field_drops_special_characters_and_stops_at_thirteen()
    {
        LoggedIn();
        Do("press StartManager.ChangeUser", "type UserField ab@", "wait 0.1");
        // The @ is dropped as it is typed, which leaves ab.
        Assert.Contains("UserField [ab]", Screen);
        // Fourteen letters are cut to the first thirteen, a through m, and ModifyValue saves them
        // under the name key.
        Do("type UserField abcdefghijklmn", "wait 0.1", "press NameInput.ModifyValue");
        Assert.Contains("UserField [abcdefghijklm]", Screen);
        Assert.Equal("abcdefghijklm", PlayerPrefs.GetString("name"));
    }

    [Fact]
    public void The_ip_panel_keeps_the_last_address_and_looks_for_a_game_until_stopped()
    {
        LoggedIn();
        // The address starts a search that keeps the NetworkManager active until
        // StopLookingForGame turns it off.
        Do("press StartManager.EnterIpToJoin", "type IpField 127.0.0.1", "press StartManager.UpdateIp");
        Assert.Contains("FindingGame: Looking for a game...", Screen);
        Assert.True(Find<UnityEngine.Networking.NetworkManager>().isNetworkActive);
        Do("press StartManager.StopLookingForGame", "wait 0.1");
        Assert.DoesNotContain("FindingGame", Screen);
        Assert.False(Find<UnityEngine.Networking.NetworkManager>().isNetworkActive);
        Do("press StartManager.LeaveIpToJoin", "press StartManager.EnterIpToJoin");
        // Leaving and reopening the panel shows the last address entered.
        Assert.Contains("IpField [127.0.0.1]", Screen);
    }
}
