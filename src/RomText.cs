using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RomText : MonoBehaviour
{
	PrivateStuff stuff;
	public string english;
	public string romanian;
	Text text;

	// Start is called before the first frame update
	void Start()
    {
        stuff =  FindObjectOfType<PrivateStuff>();
		text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {

		// Text is overridden only when Romanian is unlocked; otherwise the text set in the editor
		// stays.
		if(stuff.rewards.hasRomanian){
			if(stuff.isRomanian){
				text.text = romanian;
			}
			else{
				text.text = english;
			}
			
		}
        
    }
}
