/*
 * Static helpers that write to the scene objects named "ForTesting" and "MyRolePannel", looked up
 * by name on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public static void Message(object message)
    {
        GameObject.Find("ForTesting").GetComponent<Text>().text = message.ToString();
    }

    /// <summary>
    /// Shows a role by setting the label's text and colour from Role's helpers and tinting the
    /// panel image with Role's panel colour.
    /// </summary>
    public static void DoStuff(RoleType role)
    {
        GameObject.Find("ForTesting").GetComponent<Text>().text = Role.GetNeededString(role);
        GameObject.Find("ForTesting").GetComponent<Text>().color = Role.GetNeededColorForText(role);
        GameObject.Find("MyRolePannel").GetComponent<Image>().color = Role.GetNeededColorForPannel(role);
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
