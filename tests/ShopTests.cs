/*
 * Drives the shop from the start screen. A logged-in player watches an ad, enters the shop, fails
 * to buy a favour it cannot afford, buys a cheaper one and watches a second ad from inside the
 * shop.
 */
using UnityEngine;
using Xunit;

/// <summary>The shop: favours for coins, coins for ads.</summary>
public class ShopTests : Play
{
    [Fact]
    public void Ads_give_coins_and_a_favour_is_bought_only_with_enough_money()
    {
        GameServer.Player me = LoggedIn();
        Assert.True(Shows("FreeCoins: Watch an ad for coins", 2));
        Do("press StartManager.WatchAd");
        // The shop ad later takes the balance from 1 to 7, so an ad is worth 6 here, and the
        // Doctor favour costs 5: 6 − 5 = 1.
        Assert.True(Shows("Money: 6", 3));
        Do("press StartManager.GoToShop", "wait 0.1");
        Assert.Contains("ShopMoney: 6", Screen);
        Assert.Contains("CurrentFavor: Current Favor: Not Set", Screen);
        Do("press SheriffFavor RoleFavorShop.Buy", "wait 0.1");
        Assert.Contains("NotEnoughMoney: Not enough money", Screen);
        Do("press DoctorFavor RoleFavorShop.Buy");
        Assert.True(Shows("CurrentFavor: Current Favor: Doctor", 3));
        Assert.Contains("ShopMoney: 1", Screen);
        Assert.True(Shows("ShopFreeCoins", 2));
        Do("press ShopManager.WatchAd", "wait 0.1");
        Assert.Contains("ShopMoney: 7", Screen);
        // The record returned by LoggedIn holds the same 7 as the shop label.
        Assert.Equal(7, me.money);
        Do("key Escape", "wait 0.1");
        Assert.DoesNotContain("ShopCanvas", Screen);
        Assert.Contains("StartCanvas", Screen);
    }
}
