// Stand-in for the game's web server: answers the NAME.php pages the scripts call, keeping
// accounts, lobbies, roles and phase dates in memory, on http://127.0.0.1:PORT/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace GameServer
{
    public class Player
    {
        public int id;
        public int lobbyId;
        public int role;
        public bool host;
        public string name = "";
        public int money;
        public string keycode = "";
        public bool ready;
        public int votes = -1;
        public int playerTarget1 = -1;
        public int playerTarget2 = -1;
        public bool skippedDay;
        public bool alive = true;
        public int needsToSeeAd;
        public int favorRole;
        [JsonIgnore] public string pass;
        [JsonIgnore] public Rewards rewards = new Rewards();
    }

    public class Rewards
    {
        public bool hasRomanian;
        public bool hasArsonist;
        public bool hasVeteran;
    }

    public class Lobby
    {
        [JsonIgnore] public int id;
        [JsonIgnore] public string name;
        public bool started;
        public string startingDate = "";
        public string endDayDate = "";
        public string endNightDate = "";
        public string endDefenceDate = "";
        public string endLastWordsDate = "";
    }

    public class Role
    {
        public int id;
        public int roleType;
        public bool selected;
        [JsonIgnore] public int lobbyId;
    }

    public class Server
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
        readonly Random random = new Random();
        readonly List<Player> players = new List<Player>();
        readonly List<Lobby> lobbies = new List<Lobby>();
        readonly List<Role> roles = new List<Role>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        int lastPlayer = 99, lastLobby, lastRole;
        HttpListener listener;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new Server().Start(port);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Lets a reward code exist: for tests only; the server knows none.</summary>
        public void AddCode(string code, string reward)
        {
            lock (this)
            {
                codes[code] = reward;
            }
        }

        /// <summary>An account as the server keeps it: for tests, which may set what the pages set.</summary>
        public Player Account(string name)
        {
            lock (this)
            {
                return players.FirstOrDefault(p => p.name == name);
            }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                lock (this)
                {
                    string page = context.Request.Url.AbsolutePath.Trim('/');
                    try
                    {
                        answer = Answer(page, context.Request.QueryString);
                    }
                    catch (Exception)
                    {
                        answer = "";
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        /// <summary>A value as the scripts send it, with one pair of "…" or '…' taken off.</summary>
        static string Value(NameValueCollection query, string key)
        {
            string v = query[key] ?? "";
            if (v.Length >= 2 && (v[0] == '"' || v[0] == '\'') && v[v.Length - 1] == v[0])
            {
                v = v.Substring(1, v.Length - 2);
            }
            return v;
        }

        static string ToJson(object o)
        {
            return JsonSerializer.Serialize(o, Json);
        }

        string Answer(string page, NameValueCollection q)
        {
            int Int(string key) => int.TryParse(Value(q, key), out int n) ? n : 0;
            Player player = players.FirstOrDefault(p => p.id == Int("id"));
            Lobby lobby = lobbies.FirstOrDefault(l => l.id == Int("lobbyId"));
            switch (page)
            {
                case "Register.php":
                    if (players.Any(p => p.name == Value(q, "name")))
                    {
                        return "Error";
                    }
                    player = new Player { id = ++lastPlayer, name = Value(q, "name"), pass = Value(q, "pass") };
                    players.Add(player);
                    return ToJson(player);
                case "Login.php":
                    player = players.FirstOrDefault(p => p.name == Value(q, "name") && p.pass == Value(q, "pass"));
                    return player == null ? "" : ToJson(player);
                case "GetRewards.php":
                    return ToJson(player?.rewards ?? new Rewards());
                case "ActivateCode.php":
                    if (player == null || !codes.TryGetValue(Value(q, "code"), out string reward))
                    {
                        return "This code is not valid.";
                    }
                    typeof(Rewards).GetField(reward).SetValue(player.rewards, true);
                    return "Code activated!";
                case "AddMoney.php":
                    player.money += Int("amount");
                    return "";
                case "BuyFavorRole.php":
                    if (player.money < Int("cost"))
                    {
                        return "Error";
                    }
                    player.money -= Int("cost");
                    player.favorRole = Int("role");
                    return "";
                case "CreateLobby.php":
                    if (lobbies.Any(l => l.name == Value(q, "name")))
                    {
                        return "Error";
                    }
                    lobby = new Lobby { id = ++lastLobby, name = Value(q, "name") };
                    lobbies.Add(lobby);
                    player.lobbyId = lobby.id;
                    player.host = true;
                    return ToJson(player);
                case "JoinLobby.php":
                    lobby = lobbies.FirstOrDefault(l => l.name == Value(q, "lobbyName"));
                    if (lobby == null)
                    {
                        return "Error";
                    }
                    player.lobbyId = lobby.id;
                    player.host = false;
                    return ToJson(player);
                case "LeaveLobby.php":
                    if (player != null)
                    {
                        bool wasHost = player.host;
                        player.lobbyId = 0;
                        player.host = false;
                        List<Player> left = players.Where(p => p.lobbyId == Int("lobbyId")).ToList();
                        if (left.Count == 0)
                        {
                            lobbies.RemoveAll(l => l.id == Int("lobbyId"));
                            roles.RemoveAll(r => r.lobbyId == Int("lobbyId"));
                        }
                        else if (wasHost)
                        {
                            left[0].host = true;
                        }
                    }
                    return "";
                case "GetLobbyPlayers.php":
                    return ToJson(players.Where(p => p.lobbyId == Int("lobbyId")).ToList());
                case "GetLobbyState.php":
                    return ToJson(lobby ?? new Lobby());
                case "GetLobbyRoles.php":
                    List<Role> list = roles.Where(r => r.lobbyId == Int("lobbyId")).ToList();
                    return list.Count == 0 ? "" : ToJson(list);
                case "AddLobbyRole.php":
                    Role role = new Role { id = ++lastRole, roleType = Int("role"), lobbyId = Int("lobbyId") };
                    roles.Add(role);
                    return role.id.ToString();
                case "RemoveRole.php":
                    roles.RemoveAll(r => r.id == Int("id"));
                    return "";
                case "StartGame.php":
                    lobby.startingDate = Value(q, "time");
                    lobby.started = true;
                    Deal(lobby);
                    return "";
                case "SetEndDayDate.php":
                case "SetEndNightDate.php":
                case "SetEndDefenceDate.php":
                    lobby.endDayDate = page == "SetEndDayDate.php" ? Value(q, "time") : "";
                    lobby.endNightDate = page == "SetEndNightDate.php" ? Value(q, "time") : "";
                    lobby.endDefenceDate = page == "SetEndDefenceDate.php" ? Value(q, "time") : "";
                    if (page != "SetEndDefenceDate.php")
                    {
                        // A trial keeps the day's votes: the phones find the accused from them.
                        players.Where(p => p.lobbyId == lobby.id).ToList().ForEach(p => p.votes = -1);
                    }
                    return "";
                case "Vote.php":
                    player.votes = Int("target");
                    return "";
                case "SkipDay.php":
                    player.skippedDay = true;
                    return "";
                case "Target1.php":
                    player.playerTarget1 = Int("target");
                    return "";
                case "Target2.php":
                    player.playerTarget2 = Int("target");
                    return "";
                case "RefreshTargets.php":
                    player.votes = player.playerTarget1 = player.playerTarget2 = -1;
                    player.skippedDay = false;
                    return "";
            }
            return "";
        }

        /// <summary>One of the lobby's cards to each player, at random, as RoleDistributor deals them.</summary>
        void Deal(Lobby lobby)
        {
            List<Role> cards = roles.Where(r => r.lobbyId == lobby.id).ToList();
            foreach (Player p in players.Where(p => p.lobbyId == lobby.id))
            {
                int role = 0;
                if (cards.Count > 0)
                {
                    Role card = cards[random.Next(cards.Count)];
                    cards.Remove(card);
                    role = card.roleType;
                }
                if (role == 12)
                {
                    role = random.Next(5, 10);
                }
                else if (role == 13)
                {
                    role = random.Next(2, 5);
                }
                else if (role == 14)
                {
                    role = 10;
                }
                p.role = role;
                p.alive = true;
                p.votes = p.playerTarget1 = p.playerTarget2 = -1;
                p.skippedDay = false;
            }
        }
    }
}
