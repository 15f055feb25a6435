// Plays Unity's part for the game's scripts: builds in code the objects and inspector fields of each
// scene that the scripts look up or index. Art is missing (sprites are blank) and tutorial pages are
// empty numbered panels.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code; Commands.Boot hands Build and Names to Engine, and Names[i]
/// is the scene case i builds, so index 3, "Game", builds Game&lt;GameManager&gt;.
/// </summary>
public static class Scenes
{
    public static readonly string[] Names = { "Loader", "StartScene", "Lobby", "Game", "TestTable", "LobbyTutorial", "TutorialGame" };

    public static void Build(int index)
    {
        // An index outside 0 to 6 builds nothing.
        switch (index)
        {
            case 0:
                // Scene 0 gets no camera or canvas; PrivateStuff and AdManager share one object.
                GameObject stuff = Make("PrivateStuff");
                stuff.AddComponent<PrivateStuff>();
                stuff.AddComponent<AdManager>();
                Make("InstaLoader").AddComponent<InstaLoader>();
                break;
            case 1:
                StartScene();
                break;
            case 2:
                Lobby<LobbyManager>();
                break;
            case 3:
                Game<GameManager>();
                break;
            case 4:
                TestTable();
                break;
            case 5:
                Lobby<LobbyTutorial>();
                break;
            case 6:
                Game<TutorialGameManager>();
                break;
        }
    }

    /// <summary>
    /// A null parent leaves the object a root; an inactive object is left out of Commands.Screen
    /// together with its children.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The text is what Commands.Screen prints after the name and what Commands.Tap matches
    /// against.
    /// </summary>
    static GameObject Label(string name, GameObject parent, string text = "", bool active = true)
    {
        GameObject go = Make(name, parent, active);
        go.AddComponent<Text>().text = text;
        return go;
    }

    static GameObject Field(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<InputField>();
        return go;
    }

    /// <summary>A label that AutoDisable hides again, shown by the scripts for a few seconds.</summary>
    static GameObject Warning(string name, GameObject parent, string text)
    {
        GameObject go = Label(name, parent, text, false);
        go.AddComponent<AutoDisable>();
        return go;
    }

    /// <summary>
    /// Makes count hidden panels named from TutorialPage0 upward, so Pages(canvas, 3) makes
    /// TutorialPage0 to TutorialPage2.
    /// </summary>
    static List<GameObject> Pages(GameObject parent, int count)
    {
        return Enumerable.Range(0, count).Select(i => Make("TutorialPage" + i, parent, false)).ToList();
    }

    static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();
    }

    /// <summary>Sets the inspector fields of a script whose names are in refs, as a scene file does.</summary>
    static T Wire<T>(T target, Dictionary<string, object> refs)
    {
        // Only public instance fields are looked at, matched by exact name; keys with no such
        // field are ignored, and fields with no key keep their value.
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (refs.TryGetValue(f.Name, out object value))
            {
                // A GameObject given for a field of another type is replaced by that object's
                // component of the field's type, so a Text field gets the object's Text. Arrays,
                // lists, numbers and colours are stored as they are.
                f.SetValue(target, value is GameObject go && f.FieldType != typeof(GameObject) ? go.GetComponent(f.FieldType) : value);
            }
        }
        return target;
    }

    /// <summary>
    /// Builds the start menu; every refs entry must be in place before the Wire call at the end,
    /// which hands them all to StartManager at once.
    /// </summary>
    static void StartScene()
    {
        Make("Main Camera").AddComponent<Camera>();
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        Make("NetworkManager").AddComponent<NetworkManager>();
        Dictionary<string, object> refs = new Dictionary<string, object>();

        GameObject start = Make("StartCanvas", canvas);
        refs["startCanvas"] = start;
        refs["DisplayName"] = Field("DisplayName", start);
        refs["moneyText"] = Label("Money", start);
        ((GameObject)refs["moneyText"]).AddComponent<MoneyText>();
        RomText rom = Label("CreateGameLabel", start, "Create game").AddComponent<RomText>();
        rom.english = "Create game";
        rom.romanian = "Creeaza joc";
        refs["freeCoins"] = Label("FreeCoins", start, "Watch an ad for coins", false);
        refs["debugText"] = Label("DebugText", start, "", false);

        GameObject login = Make("LoginPanel", canvas);
        refs["LoginPanel"] = login;
        refs["user"] = Field("UserField", login);
        ((GameObject)refs["user"]).AddComponent<NameInput>();
        refs["pass"] = Field("PassField", login);
        // The warnings hang off the canvas, not the login panel, so they can show while that panel
        // is hidden.
        refs["registerError"] = Warning("RegisterError", canvas, "This name is taken");
        refs["loginError"] = Warning("LoginError", canvas, "Wrong name or password");
        refs["passWordTooShort"] = Warning("PasswordTooShort", canvas, "The password is too short");
        refs["nameTooShort"] = Warning("NameTooShort", canvas, "The name is too short");

        GameObject create = Make("CreateGamePanel", canvas);
        refs["CreateGameObject"] = create;
        refs["CreateGameName"] = Field("LobbyNameField", create);
        refs["lobbyAlreadyExists"] = Warning("LobbyAlreadyExists", canvas, "A lobby has this name");
        GameObject join = Make("JoinGamePanel", canvas);
        refs["JoinGameObject"] = join;
        refs["JoinGameText"] = Field("JoinNameField", join);
        refs["lobbyDoesntExist"] = Warning("LobbyDoesntExist", canvas, "No lobby has this name");

        GameObject message = Make("MessagePanel", canvas, false);
        refs["messagePanel"] = message;
        Make("Frame", message);
        Make("Icon", message);
        Make("CloseButton", message);
        Label("Message", message);

        GameObject ip = Make("IpPanel", canvas, false);
        refs["IpEnterPanel"] = ip;
        Field("IpField", ip);
        Label("MyIp", ip).AddComponent<ShowMyIp>();
        // A root label passed through Engine.Prefab; the field gets what Prefab returns.
        refs["findingGameObject"] = Engine.Prefab(Label("FindingGame", null, "Looking for a game..."));

        GameObject shop = Make("ShopCanvas", canvas, false);
        refs["shopCanvas"] = shop;
        Label("ShopMoney", shop).AddComponent<MoneyText>();
        Label("CurrentFavor", shop).AddComponent<RoleFavorText>();
        // One shop item per role; concatenating the role gives its member name, so the second item
        // reads "Sheriff favor: 10 coins" and holds Sheriff and cost 10.
        foreach ((RoleType role, int cost) in new[] { (RoleType.Doctor, 5), (RoleType.Sheriff, 10), (RoleType.SerialKiller, 20) })
        {
            RoleFavorShop item = Label(role + "Favor", shop, role + " favor: " + cost + " coins").AddComponent<RoleFavorShop>();
            item.role = role;
            item.cost = cost;
        }
        GameObject notEnoughMoney = Label("NotEnoughMoney", shop, "Not enough money", false);
        notEnoughMoney.AddComponent<AutoInactive>();
        // ShopManager gets its own refs, so its freeCoins is the ShopFreeCoins label while
        // StartManager's freeCoins is FreeCoins.
        Wire(shop.AddComponent<ShopManager>(), new Dictionary<string, object>
        {
            ["roleFavorHint"] = Label("RoleFavorHint", shop, "A favor makes that role more likely for you", false),
            ["notEnoughMoney"] = notEnoughMoney,
            ["freeCoins"] = Label("ShopFreeCoins", shop, "Watch an ad for coins", false),
        });

        Make("Tutorial", canvas).AddComponent<StartTutorial>().TutorialPannels = Pages(canvas, 3);
        // Made last, so every object in refs exists when it is wired.
        Wire(Make("StartManager").AddComponent<StartManager>(), refs);
    }

    /// <summary>
    /// Shared by the lobby (scene 2, LobbyManager) and the lobby tutorial (scene 5, LobbyTutorial);
    /// the manager's object is named after T, for example LobbyManager.
    /// </summary>
    static void Lobby<T>() where T : MonoBehaviour, new()
    {
        Make("Main Camera").AddComponent<Camera>();
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        Make("PlaceForList", canvas);
        Make("PlaceForRoleList", canvas);
        Dictionary<string, object> refs = new Dictionary<string, object>();

        GameObject ready = Make("ReadyPanel", canvas);
        refs["readyPanel"] = ready;
        refs["readyButton"] = Label("ReadyButton", ready, "Ready");
        refs["notReadyButton"] = Label("NotReadyButton", ready, "Not ready", false);
        refs["startGameButton"] = Label("StartGameButton", canvas, "Start");
        ((GameObject)refs["startGameButton"]).AddComponent<Button>();
        refs["StartingTimer"] = Label("StartingTimer", canvas, "", false);
        refs["addRoleButton"] = Label("AddRoleButton", canvas, "Add role");
        refs["removeRoleButton"] = Label("RemoveRoleButton", canvas, "Remove role");

        GameObject add = Make("AddRolesList", canvas, false);
        refs["AddRolesList"] = add;
        // Sixteen labels, AddRole1 to AddRole16, each reading its number and the RoleType with
        // that value; a value with no member prints as the number twice, such as "5 5".
        for (int i = 1; i <= 16; i++)
        {
            Label("AddRole" + i, add, i + " " + (RoleType)i);
        }
        GameObject special = Make("SpecialRoles", add, false);
        refs["SpecialRolesPlaceholder"] = special;
        // The array holds Veteran (18) first and Arsonist (17) second, the reverse of their
        // numbers.
        refs["specialRoles"] = new[] { Label("AddRole18", special, "18 Veteran"), Label("AddRole17", special, "17 Arsonist") };

        GameObject romana = Make("ButtonRomana", canvas, false);
        Label("Language", romana, "Romana");
        refs["buttonRomana"] = romana;
        refs["RoleDetails"] = Details(canvas);

        GameObject row = Make("NameRow");
        Label("Name", row);
        Label("ReadyMark", row, "ready");
        Label("HostMark", row, "host");
        // A name row's children, in order: Name, ReadyMark, HostMark.
        refs["namePrefab"] = Engine.Prefab(row);
        GameObject card = Make("RoleCard");
        card.AddComponent<Image>();
        card.AddComponent<RolePrefab>();
        Make("Panel", card).AddComponent<Image>();
        // RoleName sits under the card's child 0, Panel; the in-game card built in Game puts
        // RoleName directly on the card instead.
        Label("RoleName", card.transform.GetChild(0).gameObject);
        refs["rolePrefab"] = Engine.Prefab(card);
        refs["SelectedColor"] = new Color32(255, 255, 255, 255);
        // Seven hidden tutorial pages for the lobby.
        refs["TutorialPannels"] = Pages(canvas, 7);
        Wire(Make(typeof(T).Name).AddComponent<T>(), refs);
    }

    /// <summary>The panel of a role's details: child 0 its name, child 1 its description.</summary>
    static GameObject Details(GameObject parent)
    {
        GameObject details = Make("RoleDetails", parent, false);
        details.AddComponent<Image>();
        Label("DetailsName", details);
        Label("DetailsDescription", details);
        return details;
    }

    /// <summary>A seat: child 0 the body, child 1/0/1 the name label; a figure also has Ethan and its marks.</summary>
    static GameObject Figure(bool ethan)
    {
        GameObject figure = Make(ethan ? "Ethan" : "Seat");
        // Body is made first so it is child 0, where Commands.Tap looks for EthanBodyCollider;
        // Verdict comes before NameLabel, which gives the label path 1/0/1: NameCanvas, NamePanel,
        // NameLabel.
        GameObject body = Make("Body", figure);
        GameObject nameCanvas = Make("NameCanvas", figure);
        GameObject namePanel = Make("NamePanel", nameCanvas);
        GameObject verdict = Make("Verdict", namePanel);
        verdict.AddComponent<Image>();
        Label("NameLabel", namePanel);
        if (ethan)
        {
            body.AddComponent<EthanBodyCollider>();
            // Votes becomes child 2 and the Selected label child 3, after Body and NameCanvas.
            GameObject votes = Make("Votes", figure, false);
            Label("VotesCount", votes);
            Ethan e = figure.AddComponent<Ethan>();
            e.PannelForVotes = votes;
            e.SelectedCanvas = Label("Selected", figure, "selected", false);
            e.GuiltyVoteImage = verdict.GetComponent<Image>();
            // Four blank sprites fill SpritesGuilty.
            e.SpritesGuilty = Sprites(4);
        }
        return Engine.Prefab(figure);
    }

    static GameObject Chat(string name, GameObject parent)
    {
        GameObject go = Make(name, parent, false);
        go.AddComponent<Image>();
        Chat chat = go.AddComponent<Chat>();
        chat.WhereToWrite = Label("Text", go).GetComponent<Text>();
        chat.myImage = go.GetComponent<Image>();
        // Black at alpha 200 of 255.
        chat.OpacColor = new Color32(0, 0, 0, 200);
        return go;
    }

    static GameObject TimerPanel(string name, GameObject parent)
    {
        GameObject go = Make(name, parent, false);
        // Every timer panel starts with its Timer paused.
        go.AddComponent<Timer>().Paused = true;
        Label("Text", go);
        return go;
    }

    /// <summary>
    /// Shared by the game (scene 3, GameManager) and the game tutorial (scene 6,
    /// TutorialGameManager).
    /// </summary>
    static void Game<T>() where T : MonoBehaviour, new()
    {
        Make("Main Camera").AddComponent<Camera>();
        Make("Directional Light").AddComponent<Light>();
        Make("Direction");
        Make("Floor").AddComponent<Floor>();
        GameObject canvas = Make("GoodCanvas");
        canvas.AddComponent<Canvas>();
        Make("PlaceForRolesList", canvas);
        Dictionary<string, object> refs = new Dictionary<string, object>();

        GameObject myRole = Make("MyRole", canvas);
        Make("RolePanel", myRole).AddComponent<Image>();
        Label("RoleName", myRole);
        refs["myRoleObject"] = myRole;
        // HideRole's RolePanel holds the whole MyRole object, the parent of both RolePanel and
        // RoleName, not the RolePanel child.
        Make("HideRoleButton", canvas).AddComponent<HideRole>().RolePanel = myRole;
        refs["roleDetails"] = Details(canvas);
        refs["VotePanel"] = Label("VotePanel", canvas, "Vote", false);
        refs["dayTimerPanel"] = TimerPanel("DayTimer", canvas);
        refs["nightTimerPanel"] = TimerPanel("NightTimer", canvas);
        refs["votingPannel"] = TimerPanel("VotingPanel", canvas);
        GameObject fade = Make("StartGamePanel", canvas);
        fade.AddComponent<Image>();
        StartGamePannel pannel = fade.AddComponent<StartGamePannel>();
        pannel.waitTillFade = 1;
        pannel.FadeDuration = 1;
        refs["startGamePannel"] = fade;

        GameObject verdict = Make("GuiltyInnocentButtons", canvas, false);
        Label("GuiltyButton", verdict, "Guilty");
        Label("InnocentButton", verdict, "Innocent");
        // SelectBetween2's obj1, obj2 and obj3 are the guilty, innocent and no-vote marks, all
        // built hidden.
        SelectBetween2 marks = verdict.AddComponent<SelectBetween2>();
        marks.obj1 = Label("GuiltyChosen", verdict, "guilty chosen", false);
        marks.obj2 = Label("InnocentChosen", verdict, "innocent chosen", false);
        marks.obj3 = Label("NoneChosen", verdict, "no vote", false);
        refs["GuiltyInnocentButtons"] = verdict;
        // Stored under GodfatherPanel but named ActionPanel, which is the name Commands.Screen
        // prints.
        refs["GodfatherPanel"] = Label("ActionPanel", canvas, "Act on the selected player", false);
        refs["WitchPanel"] = Label("WitchPanel", canvas, "Control the selected player / Make them target", false);
        GameObject skip = Make("SkipPanel", canvas, false);
        refs["SkipPanel"] = skip;
        refs["SkipButton"] = Label("SkipButton", skip, "Skip day");
        refs["SkipText"] = Label("SkipText", skip);
        GameObject friends = Make("FriendsPanel", canvas, false);
        refs["FriendsPanel"] = friends;
        refs["FriendsText"] = Label("FriendsText", friends);
        foreach (string side in new[] { "Town", "Mafia", "Witch", "SerialKiller" })
        {
            // Keys and names agree, for example MafiaWonPanel reading "Mafia won".
            refs[side + "WonPanel"] = Label(side + "WonPanel", canvas, side + " won", false);
        }
        refs["DrawPanel"] = Label("DrawPanel", canvas, "Draw", false);
        refs["leaveGamePannel"] = Label("LeaveGamePanel", canvas, "Leave the game?", false);
        GameObject message = Make("WriteMessage", canvas);
        message.AddComponent<Image>();
        Label("Text", message);
        WriteMessage write = message.AddComponent<WriteMessage>();
        write.fadeTime = 1;
        write.startColor = new Color32(0, 0, 0, 200);
        foreach (string chat in new[] { "JailedChat", "witchedChat", "roleBlockedChat", "vetKillsChat", "savedChat", "chat" })
        {
            // Each chat's object name is its refs key, so "chat" is also what Screen prints.
            refs[chat] = Chat(chat, canvas);
        }

        refs["playerPrefab"] = Figure(true);
        GameObject tomb = Make("TombStone");
        // TombStone, Stone and Symbol nest in that order, with the SpriteRenderer on the
        // innermost.
        Make("Symbol", Make("Stone", tomb)).AddComponent<SpriteRenderer>();
        refs["TombStone"] = Engine.Prefab(tomb);
        GameObject card = Make("RoleCard");
        card.AddComponent<Image>();
        card.AddComponent<RolePrefabInGame>();
        Make("Panel", card).AddComponent<Image>();
        Label("RoleName", card);
        refs["rolePrefab"] = Engine.Prefab(card);
        refs["DayCounterPrefab"] = Engine.Prefab(Label("DayCounter", null));
        refs["NightCounterPrefab"] = Engine.Prefab(Label("NightCounter", null));
        // Eight blank sprites fill DeathSymbols.
        refs["DeathSymbols"] = Sprites(8);
        refs["dayLength"] = 60f;
        refs["nightLength"] = 30f;
        refs["defendTime"] = 20f;
        refs["guiltyVotingTime"] = 10f;
        // Thirty-seven hidden pages, TutorialPage0 to TutorialPage36.
        refs["TutorialPannels"] = Pages(canvas, 37);
        Wire(Make(typeof(T).Name).AddComponent<T>(), refs);
    }

    /// <summary>
    /// Six root TestPlayer objects with spawners, plus a TestGameManager whose playerPrefab is a
    /// Seat without Ethan, so Commands.Tap can't tap those figures by name.
    /// </summary>
    static void TestTable()
    {
        Make("Main Camera").AddComponent<Camera>();
        Make("Direction");
        for (int i = 1; i <= 6; i++)
        {
            Make("TestPlayer" + i).AddComponent<TestPlayerLobbySpawner>();
        }
        Make("TestGameManager").AddComponent<TestGameManager>().playerPrefab = Figure(false);
    }
}
