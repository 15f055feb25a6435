/*
 * Runs the start screen: account login and registration, creating or joining lobbies through the
 * web backend, and a direct-address client connection through the UNet NetworkManager. Credentials
 * live in PlayerPrefs under "User" and "Pass". Start logs in automatically when a user is stored,
 * and each successful login or registration stores them, loads the Player into PrivateStuff and
 * fetches rewards. Joining or creating a lobby replaces PrivateStuff.player with the server's
 * reply and loads scene 2. Update forces the login panel while the player has no name, and
 * refreshes the player half a second after needsUpdate is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
public class StartManager : NetworkBehaviour
{

    /// <summary>
    /// Found in Start; UpdateIp starts the client through it and StopLookingForGame stops it.
    /// </summary>
    private NetworkManager networkManager;

    public GameObject findingGameObject;

    private bool lookingForServer;

    private Canvas canvas;

    /// <summary>
    /// The searching indicator created by UpdateIp and destroyed by StopLookingForGame.
    /// </summary>
    private GameObject spawn;

    public GameObject IpEnterPanel;
    public GameObject LoginPanel;

    public InputField DisplayName;

    public GameObject lobbyAlreadyExists;

    public GameObject lobbyDoesntExist;

    public GameObject messagePanel;

    public GameObject startCanvas;

    public GameObject shopCanvas;

    public GameObject passWordTooShort;

    public GameObject nameTooShort;

    public InputField CreateGameName;
    public GameObject CreateGameObject;
    public GameObject JoinGameObject;

    public GameObject freeCoins;

    public InputField JoinGameText;

    private bool once;

    private PrivateStuff stuff;

    public void CloseMessagePanel()
    {
        messagePanel.SetActive(false);
    }

    public void ShowMessagePanel(string message)
    {
        messagePanel.SetActive(true);
        // The message text is the panel's fourth child, at index 3.
        messagePanel.transform.GetChild(3).gameObject.GetComponent<Text>().text = message;
    }

    /// <summary>
    /// Undoes UpdateIp: clears the flag, removes the indicator and stops the UNet client.
    /// </summary>
    public void StopLookingForGame()
    {
        lookingForServer = false;
        Destroy(spawn);

        networkManager.StopClient();


    }

    public void EnterIpToJoin()
    {
        IpEnterPanel.SetActive(true);
        var field = GameObject.Find("IpField");
        // Pre-fills the field with the address that UpdateIp last saved.
        field.GetComponent<InputField>().text = PlayerPrefs.GetString("LastAdress");


    }

    public void LeaveIpToJoin()
    {
        IpEnterPanel.SetActive(false);
    }


    /// <summary>
    /// Saves the address for next time, shows the searching indicator under the canvas and starts a
    /// UNet client toward it. canvas and networkManager must already be set, which Start does.
    /// </summary>
    public void UpdateIp()
    {
        string ip = GameObject.Find("IpField").GetComponent<InputField>().text;
        PlayerPrefs.SetString("LastAdress", ip);
        lookingForServer = true;
        spawn = Instantiate(findingGameObject, canvas.transform);
        networkManager.networkAddress = ip;
        networkManager.StartClient();
    }

    public Text registerError;
    public Text loginError;
    public Text moneyText;
    public Text debugText;
    public bool isTutorial;

    /// <summary>
    /// Sends the lobby name and player id, both quoted. The literal reply "Error" means failure and
    /// shows a notice with a 3-second timer. Any other reply is parsed as this player's updated
    /// record before scene 2 loads.
    /// </summary>
    public void JoinGame()
    {
        string name = JoinGameText.text;
        string id = FindObjectOfType<PrivateStuff>().player.id.ToString();
        string response = Internet.GetDataFrom("JoinLobby.php?lobbyName=" + "\"" + name + "\"" + "&id=" + "\"" + id + "\"");

        if (response != "Error")
        {
            FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);
            SceneManager.LoadScene(2);

        }
        else
        {
            lobbyDoesntExist.SetActive(true);
            lobbyDoesntExist.GetComponent<AutoDisable>().timer = 3.0f;
        }
    }
    public void CreateGame()
    {
        // Zeroes the static role count so the new lobby's host starts with no roles.
        Role.Roles = 0;
        CreateGameObject.SetActive(true);
    }

    /// <summary>
    /// Handles three cases by the entered name. A leading '#' redeems a code: every '#' is removed,
    /// so "#ab#c" sends "abc", and then the server's message is shown and rewards are reloaded.
    /// Exactly "tutorial" starts the tutorial. Anything else, including an empty name, creates a
    /// lobby, handled like JoinGame except that failure shows lobbyAlreadyExists.
    /// </summary>
    public void CreateGameIndeed()
    {
        string name = CreateGameName.text;
        string id = FindObjectOfType<PrivateStuff>().player.id.ToString();

        if (name.Length > 0 && name[0] == '#')
        {
            name = name.Replace("#", string.Empty);
            string code = Internet.GetDataFrom("ActivateCode.php?id=" + id + "&code='" + name + "'");

            ShowMessagePanel(code);
            string rewardsResponse = Internet.GetDataFrom("GetRewards.php?id=" + FindObjectOfType<PrivateStuff>().player.id);
            FindObjectOfType<PrivateStuff>().rewards = JsonUtility.FromJson<PrivateStuff.Rewards>(rewardsResponse);
        }
        else
        {
            if (name == "tutorial")
            {
                CreateGameObject.SetActive(false);
                FindObjectOfType<StartTutorial>().StartTut();

            }
            else
            {
                string response = Internet.GetDataFrom("CreateLobby.php?name=" + "\"" + name + "\"" + "&id=" + "\"" + id + "\"");
                if (response != "Error")
                {
                    FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);
                    SceneManager.LoadScene(2);

                }

                else
                {
                    lobbyAlreadyExists.SetActive(true);
                    lobbyAlreadyExists.GetComponent<AutoDisable>().timer = 3.0f;
                }
            }
        }

    }

    public void CancelCreateGame()
    {
        CreateGameObject.SetActive(false);
    }

    public void OpenJoinGamePanel()
    {
        JoinGameObject.SetActive(true);
    }

    public void CloseJoinGamePanel()
    {
        JoinGameObject.SetActive(false);
    }
    /// <summary>
    /// Hides the panels and caches scene objects. With no stored user it shows the login panel;
    /// otherwise it logs in with the stored credentials. Only the password is URL-escaped. Here an
    /// empty reply counts as failure, while Register and JoinGame compare against "Error".
    /// </summary>
    public void Start()
    {
        stuff = FindObjectOfType<PrivateStuff>();

        JoinGameObject.SetActive(false);
        LoginPanel.SetActive(false);
        CreateGameObject.SetActive(false);

        lookingForServer = false;

        networkManager = FindObjectOfType<NetworkManager>();
        canvas = FindObjectOfType<Canvas>();


        string user = PlayerPrefs.GetString("User");
        string pass = PlayerPrefs.GetString("Pass");

        if (user == string.Empty)
        {
            LoginPanel.SetActive(true);
        }
        else
        {

            string response = Internet.GetDataFrom("Login.php?name=\"" + user + "\"&pass=\"" + Uri.EscapeDataString(pass) + "\"");

            // Appends the raw server reply to the debug text.
            debugText.text += response;

            if (response == string.Empty)
            {
                loginError.gameObject.SetActive(true);
                loginError.gameObject.GetComponent<AutoDisable>().timer = 3.0f;


            }
            else
            {
                PlayerPrefs.SetString("User", user);
                PlayerPrefs.SetString("Pass", pass);

                FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);

                debugText.text += FindObjectOfType<PrivateStuff>().player.money.ToString();

                LoginPanel.SetActive(false);
                DisplayName.text = user;
                string rewardsResponse = Internet.GetDataFrom("GetRewards.php?id=" + FindObjectOfType<PrivateStuff>().player.id);
                FindObjectOfType<PrivateStuff>().rewards = JsonUtility.FromJson<PrivateStuff.Rewards>(rewardsResponse);
            }
        }



    }

    public InputField user;
    public InputField pass;

    /// <summary>
    /// Checks the password first, then the name, each needing at least 4 characters. On success it
    /// stores the credentials, loads the player, starts the tutorial and fetches rewards.
    /// </summary>
    public void Register()
    {
        string user = this.user.text;
        string pass = this.pass.text;

        if (pass.Length < 4)
        {
            passWordTooShort.GetComponent<AutoDisable>().timer = 2.0f;
            passWordTooShort.SetActive(true);
            return;
        }
        if (user.Length < 4)
        {
            nameTooShort.SetActive(true);
            nameTooShort.GetComponent<AutoDisable>().timer = 2.0f;
            return;
        }

        string response = Internet.GetDataFrom("Register.php?name=\"" + user + "\"&pass=\"" + Uri.EscapeDataString(pass) + "\"");

        debugText.text += response;

        if (response != "Error")
        {
            PlayerPrefs.SetString("User", user);
            PlayerPrefs.SetString("Pass", pass);

            FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);

            LoginPanel.SetActive(false);
            DisplayName.text = user;
            FindObjectOfType<StartTutorial>().StartTut();

            string rewardsResponse = Internet.GetDataFrom("GetRewards.php?id=" + FindObjectOfType<PrivateStuff>().player.id);
            FindObjectOfType<PrivateStuff>().rewards = JsonUtility.FromJson<PrivateStuff.Rewards>(rewardsResponse);
        }
        else
        {
            registerError.gameObject.SetActive(true);
            registerError.gameObject.GetComponent<AutoDisable>().timer = 3.0f;

        }
    }

    public void Login()
    {
        string user = this.user.text;
        string pass = this.pass.text;
        // The request is made first; the length checks below only decide whether its reply is
        // used.
        string response = Internet.GetDataFrom("Login.php?name=\"" + user + "\"&pass=\"" + Uri.EscapeDataString(pass) + "\"");

        if (pass.Length < 4)
        {
            passWordTooShort.SetActive(true);
            passWordTooShort.GetComponent<AutoDisable>().timer = 2.0f;
            return;
        }
        if (user.Length < 4)
        {
            nameTooShort.GetComponent<AutoDisable>().timer = 2.0f;
            nameTooShort.SetActive(true);
            return;
        }

        if (response == string.Empty)
        {
            loginError.gameObject.SetActive(true);
            loginError.gameObject.GetComponent<AutoDisable>().timer = 3.0f;


        }
        else
        {
            PlayerPrefs.SetString("User", user);
            PlayerPrefs.SetString("Pass", pass);

            FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);

            LoginPanel.SetActive(false);
            DisplayName.text = user;
            string rewardsResponse = Internet.GetDataFrom("GetRewards.php?id=" + FindObjectOfType<PrivateStuff>().player.id);
            FindObjectOfType<PrivateStuff>().rewards = JsonUtility.FromJson<PrivateStuff.Rewards>(rewardsResponse);
        }

    }

    /// <summary>
    /// Clearing the stored name makes the next Start show the login panel instead of logging in
    /// automatically.
    /// </summary>
    public void ChangeUser()
    {
        PlayerPrefs.SetString("User", string.Empty);
        PlayerPrefs.SetString("Pass", string.Empty);


        LoginPanel.SetActive(true);

    }

    public GameObject notEnoughMoney;
    public bool needsUpdate;


    public void Update()
    {

        // Re-shows the login panel on every frame while the player has no name.
        if (stuff.player.name == string.Empty)
        {
            LoginPanel.SetActive(true);
        }

        // Escape leaves the shop for the start screen; anywhere else it quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (shopCanvas.activeSelf)
            {
                GoToStart();
            }
            else
            {
                Application.Quit();
            }
        }
        if (AdManager.adReady && stuff.player.name != string.Empty)
        {
            freeCoins.SetActive(true);
        }
        else
        {
            freeCoins.SetActive(false);
        }

        // The flag is cleared in the same frame, so each time it is set starts one refresh.
        if (needsUpdate)
        {
            StartCoroutine(RefreshPlayer());
            needsUpdate = false;
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then logs in again with the stored credentials to reload the player
    /// record. Unlike Start, it treats only "Error" as failure.
    /// </summary>
    IEnumerator RefreshPlayer()
    {
        
        yield return new WaitForSeconds(0.5f);
        string user = PlayerPrefs.GetString("User");
        string pass = PlayerPrefs.GetString("Pass");
        string response = Internet.GetDataFrom("Login.php?name=\"" + user + "\"&pass=\"" + Uri.EscapeDataString(pass) + "\"");

        if (response != "Error")
        {

            FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);

            LoginPanel.SetActive(false);
            DisplayName.text = user;

        }
    }
    public void WatchAd()
    {
        // Passes true where ShopManager.WatchAd passes false.
        FindObjectOfType<PrivateStuff>().GetComponent<AdManager>().ShowAd(true, "rewardedVideo");
    }

    public void GoToShop()
    {
        startCanvas.SetActive(false);
        shopCanvas.SetActive(true);
    }

    public void GoToStart()
    {
        startCanvas.SetActive(true);
        shopCanvas.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }

    private void UNetVersion()
    {
    }
    /// <summary>
    /// These UNet serialization overrides write and read nothing, and OnSerialize reports no data,
    /// so this behaviour syncs no state.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
