using UnityEngine;

/// <summary>
/// Toggles the role panel; isActive starts true, so the first call hides it.
/// </summary>
public class HideRole : MonoBehaviour
{
    public GameObject RolePanel;
    bool isActive = true;
    public void Switch()
    {
        if (isActive)
        {
            RolePanel.SetActive(false);
            isActive = false;
        }
        else if (!isActive)
        {
            RolePanel.SetActive(true);
            isActive = true;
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
