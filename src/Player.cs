/*
 * Serializable player record that RoleFavorShop fills from a login response with JsonUtility,
 * which matches these field names.
 */
using UnityEngine;
using System;

[Serializable]
public  class Player{

	public int id;
	public int lobbyId;
	public int role;
	public bool host = false;

	public string name;
	public int money;
	public string keycode;
	public bool ready;
	public int votes;

	public int playerTarget1;
	public int playerTarget2;
	public bool skippedDay;

	public bool alive;

	public int needsToSeeAd;
	public int favorRole;

}
