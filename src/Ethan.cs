/*
 * Shows one player's figure in the game scene and keeps its vote display, selection highlight and
 * death marker in step with the game manager. Each lookup uses the scene's GameManager when there
 * is one and otherwise falls back to TutorialGameManager. Update refreshes the guilty-vote sprite
 * and vote-count panel on a 0.2 s timer, and sets the highlight every frame. A dead figure gets a
 * tombstone once. Clicked toggles this figure's selection, clears every other figure's, and
 * reports the result through UpdateVotePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ethan : MonoBehaviour {
    public GameObject PannelForVotes;
    public GameObject SelectedCanvas;
    public Image GuiltyVoteImage;
    public Sprite[] SpritesGuilty;

    public int playerId;
    public string Name;
    public bool diedLastDay;
    public bool jailed;
    public int numberOfVotes;
    public int IdOfWhoIsVoted;
    public bool skipped;
    public bool savedFromAttack;

    public bool isAlive = true;

    public Vote myVote;
    public int idOfVoted;
    public bool Accused;

    public RoleType myRole;

    public GameObject TombStone;

    public bool blocked;
    public bool saved;
    public bool witched;

    public SheriffFinding sheriffFinding;
    public RoleType informerFinding;

    public int IdOfTarget;
    public int IdOfSecondTarget;

    public bool won;
    public bool selected;
    public bool alerted;
    public int alertsLeft;
    public bool diedFromVet;
    public static int EthansAlive;
    private float timer;
    /// <summary>
    /// Seconds between vote-display refreshes; timer adds Time.deltaTime each frame until it
    /// reaches this value.
    /// </summary>
    private float timeBetweenUpdates = 0.2f;

    /// <summary>
    /// Set when the tombstone is spawned, so the death handling in Update runs only once.
    /// </summary>
    private bool destroyedCorpse;

    /// <summary>
    /// Clears the highlight on every figure in the scene; Clicked calls this before selecting, so
    /// at most one figure stays selected.
    /// </summary>
    public static void DeleteOtherSelections() {
        foreach (Ethan e in FindObjectsOfType<Ethan>()) {
            e.selected = false;
        }
    }


    // Use this for initialization
    void Start() {
        // Reports the starting selection state for this playerId to whichever manager is present.
        if (FindObjectOfType<GameManager>())
        {
            FindObjectOfType<GameManager>().UpdateVotePanel(selected, playerId);
        }
        else
        {
            FindObjectOfType<TutorialGameManager>().UpdateVotePanel(selected, playerId);
        }
    }

    void Update () {
        if (isAlive)
        {
            // Only the tutorial resets timer here, so outside it the refresh runs every frame once
            // the first 0.2 s have passed.
            if (timer >= timeBetweenUpdates)
            {
                if (FindObjectOfType<TutorialGameManager>())
                {
                    timer = 0;
                }
                bool converted;
                bool canVote;
                if (FindObjectOfType<GameManager>())
                {
                    converted = FindObjectOfType<GameManager>().convertedToResults;
                    canVote = FindObjectOfType<GameManager>().canVote;
                }
                else
                {
                    converted = FindObjectOfType<TutorialGameManager>().convertedToResults;
                    canVote = FindObjectOfType<TutorialGameManager>().canVote;
                }
                // Sprite index: 1 when idOfVoted is 1, 2 when it is 0, 0 for any other value, and
                // 3 when accused or before results are shown. SpritesGuilty therefore needs at
                // least four entries.
                if (converted)
                {
                    if (!Accused)
                    {
                        int spriteNumber = 0;
                        if (idOfVoted == 1)
                        {
                            spriteNumber = 1;
                        }
                        if (idOfVoted == 0)
                        {
                            spriteNumber = 2;
                        }
                        GuiltyVoteImage.sprite = SpritesGuilty[spriteNumber];
                    }
                    else
                    {
                        GuiltyVoteImage.sprite = SpritesGuilty[3];
                    }
                }
                else
                {
                    GuiltyVoteImage.sprite = SpritesGuilty[3];
                }

                // The count panel shows only while voting is open and this figure has votes. For
                // example, 3 votes shows the text "3" in the panel's first child.
                if (numberOfVotes > 0)
                {
                    if (canVote)
                    {
                        PannelForVotes.SetActive(true);
                        PannelForVotes.transform.GetChild(0).GetComponent<Text>().text = numberOfVotes + "";
                    }
                    else
                    {
                        PannelForVotes.SetActive(false);
                    }
                }
                else
                {
                    PannelForVotes.SetActive(false);
                }
            }
            else
            {
                timer += Time.deltaTime;
            }
            
            // The highlight follows selected on every frame, outside the timed refresh.
            if (selected)
            {
                SelectedCanvas.SetActive(true);
            }
            else
            {
                SelectedCanvas.SetActive(false);
            }
        }
        else
        {
            // The tombstone is placed one unit above the figure. Its grandchild SpriteRenderer
            // takes the death symbol for this figure's role.
            if (!destroyedCorpse)
            {
                destroyedCorpse = true;
                GameObject tombstone = Instantiate(TombStone);
                tombstone.transform.SetParent(transform);
                tombstone.transform.localPosition = new Vector3(0, 1, 0);
                
                if (FindObjectOfType<GameManager>())
                {
                    tombstone.transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = FindObjectOfType<GameManager>().GetDeathSymbolFor(myRole);
                }
                else
                {
                    tombstone.transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = FindObjectOfType<TutorialGameManager>().GetDeathSymbolFor(myRole);
                }
                // Removes the figure's first child once the tombstone is in place.
                Destroy(transform.GetChild(0).gameObject);
            }
        }
    }
    
    public void Clicked()
    {
        // Clicks on the figure with playerId 2 are ignored.
        if (playerId == 2)
        {
            return;
        }
        Ethan myEthan;
        if (FindObjectOfType<GameManager>())
        {
            myEthan = FindObjectOfType<GameManager>().GetMyEthan();
        }
        else
        {
            myEthan = FindObjectOfType<TutorialGameManager>().GetMyEthan();
        }
        PrivateStuff ps = FindObjectOfType<PrivateStuff>();
        // A local player who is no longer alive may only go on clicking if their figure is a
        // Jester that died last day.
        if (myEthan.myRole != RoleType.Jester || !myEthan.diedLastDay)
        {
            if (!ps.player.alive)
            {
                return;
            }
        }
        // If the local figure is dead, but for that Jester, any existing highlight is cleared
        // rather than toggled.
        if (!myEthan.isAlive && (myEthan.myRole != RoleType.Jester || !myEthan.diedLastDay))
        {
            DeleteOtherSelections();
            return;
        }
        GameState gmState;
        if (FindObjectOfType<GameManager>())
        {
            gmState = FindObjectOfType<GameManager>().myState;
        }
        else
        {
            gmState = FindObjectOfType<TutorialGameManager>().myState;
        }
        bool canUseActions;
        bool canVote;
        if (FindObjectOfType<GameManager>())
        {
            canUseActions = FindObjectOfType<GameManager>().canUseActions;
            canVote = FindObjectOfType<GameManager>().canVote;
        }
        else
        {
            canUseActions = FindObjectOfType<TutorialGameManager>().canUseActions;
            canVote = FindObjectOfType<TutorialGameManager>().canVote;
        }
        // In the tutorial, while voting is open, only figures whose role is Mafioso can be
        // selected.
        if (canVote && FindObjectOfType<TutorialGameManager>() && myRole != RoleType.Mafioso)
        {
            return;
        }
        if (canUseActions || canVote)
        {
            // Clicking a selected figure clears it. Clicking any other figure clears all figures
            // first and then selects this one.
            if (selected)
            {
                selected = false;
            }
            else
            {
                DeleteOtherSelections();
                selected = true;
            }
            // Passes the new selection state and this playerId on to the manager.
            if (FindObjectOfType<GameManager>())
            {
                FindObjectOfType<GameManager>().UpdateVotePanel(selected, playerId);
            }
            else
            {
                FindObjectOfType<TutorialGameManager>().UpdateVotePanel(selected, playerId);
            }
        }
    }
}
