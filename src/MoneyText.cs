using UnityEngine;
using UnityEngine.UI;

public class MoneyText : MonoBehaviour
{

	PrivateStuff stuff;
	Text myText;

	// Start is called before the first frame update
	void Start()
    {
		stuff = FindObjectOfType<PrivateStuff>();
		myText = GetComponent<Text>();
	}

    // Update is called once per frame
    void Update()
    {
		// Skips updating while no player is loaded, keeping the previous text.
		if(stuff.player!=null){
			myText.text = stuff.player.money+"";
		}
	}
}
