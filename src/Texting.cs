using UnityEngine;
using UnityEngine.UI;

public class Texting : MonoBehaviour
{
    /// <summary>
    /// Appends rather than replaces, and does nothing when no "Texting" object exists.
    /// </summary>
    public static void Message(object message)
    {
        if (GameObject.Find("Texting"))
        {
            GameObject.Find("Texting").GetComponent<Text>().text += message.ToString();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
