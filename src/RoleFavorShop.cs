/*
 * Buys a favor role through the server. On an "Error" reply it asks ShopManager to report missing
 * money. Otherwise, half a second later, it logs in again with the saved credentials and replaces
 * the local player with the returned data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RoleFavorShop : MonoBehaviour
{
	public RoleType role;
	public int cost;

	public void Buy() {
		string result = Internet.GetDataFrom("BuyFavorRole.php?id=" + FindObjectOfType<PrivateStuff>().player.id + "&role=" + (int)role + "&cost=" + cost);
		if (result == "Error") {
			FindObjectOfType<ShopManager>().NotEnoughMoney();

		} else {
			StartCoroutine(RefreshPlayer());
		}
	}

	IEnumerator RefreshPlayer(){
		yield return new WaitForSeconds(0.5f);
		string user = PlayerPrefs.GetString ("User");
		string pass = PlayerPrefs.GetString ("Pass");

		// The name is wrapped in quotes and not escaped; only the password is URL-escaped.
		string response = Internet.GetDataFrom("Login.php?name=\""+user+"\"&pass=\""+System.Uri.EscapeDataString(pass)+"\"");

		if(response!="Error"){
			FindObjectOfType<PrivateStuff>().player = JsonUtility.FromJson<Player>(response);
		}
		

	}
}
