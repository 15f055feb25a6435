using UnityEngine;
using UnityEngine.UI;

public class RoleFavorText : MonoBehaviour
{
	Text myText;
	PrivateStuff stuff;
	// Start is called before the first frame update
	void Start()
    {
		myText = GetComponent<Text>();
		stuff = FindObjectOfType<PrivateStuff>();
	}

    // Update is called once per frame
    void Update()
    {
		// Rebuilt every frame so a newly bought favor appears without extra wiring.
		myText.text = "Current Favor: " + Role.GetNeededString((RoleType)stuff.player.favorRole);
	}
}
