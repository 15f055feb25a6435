/*
 * Drives the start-screen tutorial panels and prepares the lobby walkthrough. StartTut and
 * CloseTutorial set StartManager.isTutorial and show or hide the current panel, and NextPage steps
 * through TutorialPannels. LobbyTutorial makes the local player host with a six-slot player list,
 * copies its name and id into slot 0, then loads scene 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class StartTutorial : MonoBehaviour
{
    public List<GameObject> TutorialPannels;
    int current;

    public void StartTut()
    {
        FindObjectOfType<StartManager>().isTutorial = true;
        current = 0;
        TutorialPannels[current].SetActive(true);
    }

    public void CloseTutorial()
    {
        FindObjectOfType<StartManager>().isTutorial = false;
        TutorialPannels[current].SetActive(false);
    }

    public void LobbyTutorial()
    {
        FindObjectOfType<PrivateStuff>().player.host = true;
        FindObjectOfType<PrivateStuff>().playersList = new LobbyManager.Players();
        // Six slots leave room for the local player plus the five scripted players the
        // LobbyTutorial class adds into slots 1 to 5, and its Update enables the start button once
        // Role.Roles equals this length.
        FindObjectOfType<PrivateStuff>().playersList.values = new Player[6];
        FindObjectOfType<PrivateStuff>().playersList.values[0] = new Player();
        FindObjectOfType<PrivateStuff>().playersList.values[0].name = FindObjectOfType<PrivateStuff>().player.name;
        FindObjectOfType<PrivateStuff>().playersList.values[0].id = FindObjectOfType<PrivateStuff>().player.id;
        FindObjectOfType<PrivateStuff>().playersList.values[0].host = true;
        SceneManager.LoadScene(5);
    }

    public void NextPage()
    {
        TutorialPannels[current].SetActive(false);
        current++;
        TutorialPannels[current].SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
