using UnityEngine;

/// <summary>
/// Empty placeholder behaviour; Unity still calls its Start and Update methods.
/// </summary>
public class LobbyState : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
