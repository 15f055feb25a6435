using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A quick tap selects the role card; holding it shows the role details until release.
/// </summary>
[RequireComponent(typeof(Image))]
public class RolePrefab : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int role;
    public RoleType roleType;
    float timerDown = 0;
    bool pointerDown = false;
    bool showed = false;

    public void OnClick()
    {
    }

    void RealClick()
    {
        // Falls back to the tutorial lobby when no LobbyManager is in the scene.
        if(FindObjectOfType<LobbyManager>())
        {
            FindObjectOfType<LobbyManager>().SelectRole(role);
        }
        else
        {
            FindObjectOfType<LobbyTutorial>().SelectRole(role);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Details open after 0.2 s of holding, so any release past 0.2 s counts as a hold and
        // closes them instead of selecting.
        if(timerDown > 0.2f)
        {
            if(FindObjectOfType<LobbyManager>())
            {
                FindObjectOfType<LobbyManager>().SetRoleDetails(false, RoleType.None);
            }
            else
            {
                FindObjectOfType<LobbyTutorial>().SetRoleDetails(false, RoleType.None);
            }
            showed = false;
        }
        else
        {
            RealClick();
        }
        showed = false;
        pointerDown = false;
        timerDown = 0;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (pointerDown)
        {
            timerDown += Time.deltaTime;
        }
        // The same 0.2 s as the release threshold, so a release closes the details a hold showed.
        if (timerDown > 0.2f)
        {
            ShowRoleDetails();
        }
    }

    void ShowRoleDetails()
    {
        // showed keeps the details call from repeating every frame of a hold.
        if (!showed)
        {
            if (FindObjectOfType<LobbyManager>())
            {
                FindObjectOfType<LobbyManager>().SetRoleDetails(true, roleType);
            }
            else
            {
                FindObjectOfType<LobbyTutorial>().SetRoleDetails(true, roleType);
            }
            showed = true;
        }
    }
}
