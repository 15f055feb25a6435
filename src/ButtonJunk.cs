using UnityEngine;
using UnityEngine.UI;

public class ButtonJunk : MonoBehaviour
{

	StartManager startManager;

	// Start is called before the first frame update
	void Start()
    {
		
		// Looks up the StartManager once at start, not on every click.
		startManager = FindObjectOfType<StartManager>();

	}

	public void Clicked(){
		
	}

    // Update is called once per frame
    void Update()
    {
	
	}
}
