/*
 * Keeps one ad loaded and gives the player 6 money when an ad is watched to the end. Update starts
 * LoadAd whenever no load is running. LoadAd waits for the ad service and then raises the static
 * adReady flag. ShowAd only shows an ad while that flag is set. The result callback clears both
 * flags, so the next frame starts loading another ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;

public class AdManager: MonoBehaviour {

	[SerializeField]
	string gameID = "YOUR_GAME_ID";

	bool isAtStart = false;

	public static bool adReady = false;
	/// <summary>
	/// Set by LoadAd and cleared only in AdCallbackhandler, so no new load can start between
	/// showing an ad and getting its result.
	/// </summary>
	private bool isLoading = false;

	void Awake() => Advertisement.Initialize (gameID, true);

	void Update() {


			if (!isLoading) {
				StartCoroutine(LoadAd());
			}
			
	}

	public void ShowAd(bool isAtStart,string zone = "") {
		this.isAtStart = isAtStart;
		// An empty zone becomes null, which makes Advertisement.Show use the default placement.
		if (String.Equals(zone, string.Empty)) { zone = null; }
		ShowOptions options = new ShowOptions();
		options.resultCallback = AdCallbackhandler;
		
		if (adReady) { Advertisement.Show(zone, options); }
	}

	void AdCallbackhandler(ShowResult result) {

		isLoading = false;
		adReady = false;

		switch (result) {
			case ShowResult.Finished:
				if (isAtStart) {
					
					Internet.GetDataFrom("AddMoney.php?id=" + FindObjectOfType<PrivateStuff>().player.id + "&amount=6");
					FindObjectOfType<StartManager>().needsUpdate = true;
				} else {
					
					Internet.GetDataFrom("AddMoney.php?id=" + FindObjectOfType<PrivateStuff>().player.id + "&amount=6");
					FindObjectOfType<PrivateStuff>().player.money += 6;
				}
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				Debug.Log("I swear this has never happened to me before");
				break;
		}
	}
	

	IEnumerator LoadAd(){

		isAtStart =false;
		isLoading = true;
		while (!Advertisement.IsReady()) {
			yield return null;
		}

		adReady = true;
	}

	IEnumerator WaitForAd () {
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		yield return null;
		while (Advertisement.isShowing) { yield return null; }

		Time.timeScale = currentTimeScale;
	}
}
