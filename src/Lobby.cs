/*
 * Serializable lobby data: a started flag plus five date strings, each empty by default.
 */
using UnityEngine;

[System.Serializable]
public class Lobby {

	public bool started;
	public string startingDate =string.Empty;
	public string endDayDate =string.Empty;
	public string endNightDate =string.Empty;
	public string endDefenceDate =string.Empty;
	public string endLastWordsDate =string.Empty;
}
