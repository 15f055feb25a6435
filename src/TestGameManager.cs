/*
 * On Start, seats one instantiated playerPrefab per TestPlayerLobbySpawner in a circle, labels
 * each seat with that spawner's Name, and pulls the camera up and back for larger tables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestGameManager : MonoBehaviour
{
    public float radius;
    // Use this for initialization
    void Start()
    {
        int playerCount = FindObjectsOfType<TestPlayerLobbySpawner>().Length;

        //Here we harcode the sizes of a map
        radius = playerCount;
        if (playerCount > 12)
        {
            // Over 12 players the camera moves one unit up and one back; 11 or 12 players move it
            // half as far.
            FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 1f;
        }
        else if (playerCount > 10)
        {
            FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.5f;
        }
        float degreeSpacing = 360f / playerCount;
        GameObject direction = GameObject.Find("Direction");

        float currentRotation = 180f;

        //Modify the radius
        if (playerCount > 8)
        {
            // Radius starts as the player count and is divided down, e.g. 9 players give 9 / 4 =
            // 2.25, 7 give 7 / 3 and 4 give 2; two or fewer keep the count itself.
            radius /= 4f;
        }
        else if(playerCount > 6)
        {
            radius /= 3f;
        }
        else if (playerCount > 2)
        {
            radius /= 2f;
        }

        //we do this to get each player a position
        foreach (TestPlayerLobbySpawner player in FindObjectsOfType<TestPlayerLobbySpawner>())
        {
            GameObject seat = Instantiate(playerPrefab);
            seat.transform.position = direction.transform.forward * radius;
            seat.transform.Rotate(new Vector3(0, currentRotation, 0));
            seat.transform.GetChild(1).GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = player.Name;
            currentRotation += degreeSpacing;
            // Turning "Direction" moves the next seat around the circle, e.g. 8 players give
            // 45-degree steps, while currentRotation turns each seat by the same step.
            direction.transform.Rotate(new Vector3(0, degreeSpacing, 0));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject playerPrefab;
}
