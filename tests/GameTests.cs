using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game: the day, the trial, the night and the end, as one phone works them out.</summary>
public class GameTests : Play
{
    [Fact]
    public void The_day_shows_seats_role_friends_and_timer_and_skipping_ends_it()
    {
        GameServer.Player[] p = Game(RoleType.Mafioso, RoleType.Godfather, RoleType.Doctor);
        string screen = Screen;
        Assert.Equal(3, screen.Split("\nEthan\n").Length - 1);
        Assert.All(p, player => Assert.Contains("NameLabel: " + player.name, screen));
        Assert.Contains("RoleName: Mafioso", screen);
        Assert.True(Shows("FriendsText: " + p[1].name + "(Godfather)", 5));
        Assert.Contains("Text: Night in: ", Screen);
        ToNight(p[0]);
        ToDay(p[0]);
        Assert.True(Shows("SkipButton: Skip day", 5));
        Do("press GameManager.VoteToSkip");
        Page("SkipDay.php?id=" + p[2].id);
        Assert.True(Shows("SkipText: 2/2", 5));
        Assert.True(Until(() => Find<GameManager>().isNight, 10));
    }

    [Fact]
    public void A_tied_trial_acquits_and_the_day_goes_on_a_guilty_one_executes_and_the_jester_takes_revenge()
    {
        GameServer.Player[] p = Game(RoleType.Sheriff, RoleType.Mafioso, RoleType.Jester, RoleType.Doctor, RoleType.Escort, RoleType.Civillian);
        GameServer.Player me = p[0], mafioso = p[1], jester = p[2], doctor = p[3], escort = p[4];
        // The civilian leaves the game: no ballot of his counts in the trials.
        Page("LeaveLobby.php?id=" + p[5].id + "&lobbyId=" + me.lobbyId + "&host=False");
        ToNight(me);
        ToDay(me);
        Phase("SetEndDayDate.php", me, 120);
        foreach (bool guilty in new[] { false, true })
        {
            Do("tap " + jester.name, "press GameManager.Vote");
            Vote(doctor, jester.id);
            Vote(escort, jester.id);
            Assert.True(Until(() => Stuff.lobby.endDefenceDate != "" && Stuff.lobby.endDayDate == "", 10));
            Phase("SetEndDefenceDate.php", me, 22);
            Assert.True(Shows("GuiltyInnocentButtons", 15));
            Assert.True(Figure(jester).Accused);
            Do("press GameManager.VoteGuilty");
            Vote(escort, 0);
            Vote(doctor, guilty ? 0 : 1);
            Vote(mafioso, 1);
            if (!guilty)
            {
                Assert.True(Shows("The accused was found innocent. Continue with voting.", 25));
                Assert.True(Until(() => PhaseSet("endDayDate", me), 5));
                Assert.False(Figure(jester).Accused);
                Assert.True(Until(() => Stuff.lobby.endDefenceDate == "" && Stuff.lobby.endDayDate != "", 5));
            }
        }
        Assert.True(Shows("The accused will die.", 25));
        Assert.True(Until(() => !Figure(jester).isAlive, 5));
        Assert.True(Until(() => Screen.Split("TombStone").Length - 1 == 2, 2));
        Assert.True(Until(() => Find<GameManager>().isNight, 15));
        Act(jester, mafioso);
        ToDay(me);
        Assert.False(Figure(mafioso).isAlive);
        Assert.True(Shows("TownWonPanel: Town won", 5));
        Assert.True(Until(() => Engine.CurrentScene == 1, 5));
        Assert.Equal(0, me.lobbyId);
    }

    [Fact]
    public void The_witch_picks_two_targets_and_dawn_brings_the_kill_and_her_finding()
    {
        GameServer.Player[] p = Game(RoleType.Witch, RoleType.Mafioso, RoleType.Doctor, RoleType.Civillian, RoleType.Sheriff);
        GameServer.Player me = p[0], mafioso = p[1], doctor = p[2], civilian = p[3], sheriff = p[4];
        ToNight(me);
        Act(mafioso, civilian);
        Act(doctor, civilian);
        Act(sheriff, me);
        Do("tap " + mafioso.name);
        Assert.Contains("WitchPanel", Screen);
        Do("press GameManager.SelectForAction", "tap " + doctor.name, "press GameManager.SelectForSecondAction");
        Assert.Equal((mafioso.id, doctor.id), (me.playerTarget1, me.playerTarget2));
        ToDay(me);
        Assert.False(Figure(doctor).isAlive);
        Assert.True(Figure(civilian).isAlive && Figure(mafioso).witched);
        Assert.Equal(SheriffFinding.Unsuspicious, Figure(sheriff).sheriffFinding);
        Assert.True(Shows("Your target is a Mafioso", 5));
        Assert.True(Shows("TombStone", 2));
    }

    [Fact]
    public void The_night_resolves_in_order_blocks_heals_and_kills()
    {
        GameServer.Player[] p = Game(RoleType.Sheriff, RoleType.Mafioso, RoleType.Godfather, RoleType.Doctor, RoleType.Escort,
            RoleType.Informer, RoleType.Jailor, RoleType.Veteran, RoleType.Civillian, RoleType.SerialKiller);
        GameServer.Player me = p[0], mafioso = p[1], godfather = p[2], doctor = p[3], escort = p[4], informer = p[5],
            jailor = p[6], veteran = p[7], civilian = p[8], killer = p[9];
        ToNight(me);
        Act(jailor, mafioso);
        Act(escort, killer);
        Act(informer, veteran);
        Act(doctor, informer);
        Act(mafioso, doctor);
        Act(godfather, civilian);
        Act(killer, me);
        Do("tap " + godfather.name, "press GameManager.SelectForAction");
        ToDay(me);
        Assert.False(Figure(escort).isAlive);
        Assert.False(Figure(civilian).isAlive);
        Assert.All(new[] { me, mafioso, godfather, doctor, informer, jailor, veteran, killer }, x => Assert.True(Figure(x).isAlive));
        Assert.True(Figure(mafioso).jailed && Figure(killer).blocked && Figure(informer).saved);
        Assert.Equal(RoleType.Veteran, Figure(informer).informerFinding);
        Assert.Equal(2, Figure(veteran).alertsLeft);
        Assert.True(Shows(godfather.name + " appears to be a member of <color=#f60002>mafia</color>", 5));
        Assert.Contains(mafioso.name + " was jailed last night and didn't do his action.", Screen);

        // Nobody acts on the second night (each phone clears its targets at nightfall): last night's
        // mafia victim is not killed again.
        foreach (GameServer.Player bot in p.Skip(1))
        {
            Page("RefreshTargets.php?id=" + bot.id);
        }
        ToNight(me);
        ToDay(me);
        Assert.Equal(8, Ethan.EthansAlive);
    }

    [Fact]
    public void A_jester_lynched_by_day_picks_a_victim_that_night()
    {
        GameServer.Player[] p = Game(RoleType.Jester, RoleType.Mafioso, RoleType.Doctor, RoleType.Escort);
        GameServer.Player me = p[0], mafioso = p[1];
        ToNight(me);
        ToDay(me);
        Phase("SetEndDayDate.php", me, 120);
        foreach (GameServer.Player bot in p.Skip(1))
        {
            Vote(bot, me.id);
        }
        Assert.True(Until(() => Stuff.lobby.endDefenceDate != "" && Stuff.lobby.endDayDate == "", 10));
        Phase("SetEndDefenceDate.php", me, 22);
        Assert.True(Until(() => Figure(me).Accused, 15));
        foreach (GameServer.Player bot in p.Skip(1))
        {
            Vote(bot, 0);
        }
        Assert.True(Shows("You are guilty.", 25));
        Assert.True(Until(() => Find<GameManager>().canUseActions, 25));
        Do("tap " + mafioso.name, "press GameManager.SelectForAction");
        Assert.Equal(mafioso.id, me.playerTarget1);
    }

    [Fact]
    public void The_veteran_on_alert_kills_his_visitors_and_a_living_mafia_member_takes_the_dead_mafiosos_place()
    {
        GameServer.Player[] p = Game(RoleType.Veteran, RoleType.Mafioso, RoleType.Barman, RoleType.Escort, RoleType.SerialKiller, RoleType.Civillian);
        GameServer.Player me = p[0], mafioso = p[1], barman = p[2], escort = p[3], killer = p[4];
        ToNight(me);
        Act(escort, me);
        Act(mafioso, me);
        Act(killer, escort);
        ToDay(me);
        Assert.False(Figure(mafioso).isAlive || Figure(escort).isAlive);
        Assert.Equal(4, Ethan.EthansAlive);
        Assert.Equal(RoleType.Mafioso, Figure(barman).myRole);
        Assert.True(Shows("You killed 2 people while on alert.", 5));
    }

    [Fact]
    public void A_message_fades_in_the_colour_it_was_sent_in()
    {
        GameObject panel = new GameObject("WriteMessage");
        panel.AddComponent<Image>();
        new GameObject("Text").AddComponent<Text>().transform.SetParent(panel.transform);
        WriteMessage message = panel.AddComponent<WriteMessage>();
        message.fadeTime = 1;
        Wait(0.1);
        message.Send("Guilty", 0.1f, new Color32(255, 0, 0, 255));
        Wait(0.5);
        Color32 shown = panel.GetComponent<Image>().color;
        Assert.Equal((255, 0, 0), (shown.r, shown.g, shown.b));
    }

    [Fact]
    public void The_winners_panel_shows_then_the_start_screen_and_a_player_may_leave_at_any_time()
    {
        GameServer.Player[] p = Game(RoleType.Doctor, RoleType.Mafioso);
        Do("key Escape");
        Assert.Contains("LeaveGamePanel", Screen);
        Do("press GameManager.InstantLeaveGame", "wait 0.1");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.Equal(0, p[0].lobbyId);

        p = Game(RoleType.Doctor, RoleType.Mafioso);
        ToNight(p[0]);
        Act(p[1], p[0]);
        ToDay(p[0]);
        Assert.False(Figure(p[0]).isAlive);
        Assert.True(Shows("MafiaWonPanel: Mafia won", 5));
        Assert.True(Until(() => Engine.CurrentScene == 1, 5));

        Do("press StartManager.CreateGame", "type LobbyNameField again" + p[0].id, "press StartManager.CreateGameIndeed");
        Page("JoinLobby.php?lobbyName=\"again" + p[0].id + "\"&id=\"" + p[1].id + "\"");
        Assert.True(Shows("Name: " + p[1].name, 5));
        Do("press LobbyManager.AddRole 6", "press LobbyManager.AddRole 2", "wait 0.1", "press LobbyManager.StartGame");
        Assert.True(Shows("StartingTimer: Starting in", 5));
        Assert.True(Until(() => Engine.CurrentScene == 3, 12));
    }
}
