/*
 * Press-and-hold card for in-game role details: OnPointerDown starts Update's hold timer, and a
 * hold past 0.2 s asks GameManager, or TutorialGameManager when no GameManager exists, to show
 * this card's roleType. The release then hides the details, while a shorter press calls RealClick,
 * which does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

[RequireComponent(typeof(Image))]
public class RolePrefabInGame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int role;
    public RoleType roleType;
    float timerDown = 0;
    bool pointerDown = false;
    /// <summary>
    /// Keeps Update from calling SetRoleDetails again on every frame of one hold; OnPointerUp
    /// resets it.
    /// </summary>
    bool showed = false;

    public void OnClick()
    {
    }

    void RealClick()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Same timing as the lobby card: details open at 0.2 s, and releases past 0.2 s close
        // them.
        if (timerDown > 0.2f)
        {
            // FindObjectOfType returns null when no GameManager is in the scene, which selects the
            // tutorial manager instead.
            if (FindObjectOfType<GameManager>())
            {
                FindObjectOfType<GameManager>().SetRoleDetails(false, RoleType.None);
            }
            else
            {
                FindObjectOfType<TutorialGameManager>().SetRoleDetails(false, RoleType.None);
            }
            showed = false;
        }
        else
        {
            RealClick();
        }
        showed = false;
        pointerDown = false;
        // Resetting to zero keeps the next press from starting past the 0.2 s threshold.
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
        if (timerDown > 0.2f)
        {
            ShowRoleDetails();
        }
    }

    void ShowRoleDetails()
    {
        if (!showed)
        {
            if (FindObjectOfType<GameManager>())
            {
                FindObjectOfType<GameManager>().SetRoleDetails(true, roleType);
            }
            else
            {
                FindObjectOfType<TutorialGameManager>().SetRoleDetails(true, roleType);
            }
            showed = true;
        }
    }
}
