/*
 * Runs the shop screen. Each frame it shows the free-coins button only while AdManager reports an
 * ad is ready and the player has a name. Its button handlers play a rewarded ad, show or hide the
 * role-favor hint, set the not-enough-money notice's time to 2, and return to scene 1.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject roleFavorHint;

    public AutoInactive notEnoughMoney;
    PrivateStuff stuff;


    public GameObject freeCoins;
    void Start()
    {
        stuff = FindObjectOfType<PrivateStuff>();
    }

    // Update is called once per frame
    void Update()
    {
        if (AdManager.adReady && stuff.player.name != string.Empty)
        {
            freeCoins.SetActive(true);
        }
        else
        {
            freeCoins.SetActive(false);
        }
    }

    public void WatchAd()
    {
        FindObjectOfType<PrivateStuff>().GetComponent<AdManager>().ShowAd(false, "rewardedVideo");
    }

    public void ShowRoleFavorHint()
    {
        roleFavorHint.SetActive(true);
    }


    public void CloseRoleFavorHint()
    {
        roleFavorHint.SetActive(false);
    }

    public void NotEnoughMoney()
    {
        notEnoughMoney.SetTime(2);
    }

    public void Back()
    {
        SceneManager.LoadScene(1);
    }
}
