/*
 * Each frame, shows the first child only while the GameManager's state equals gameState, and sends
 * that state's name to WriteMessage.
 */
using UnityEngine;

public class ForSomeGamestate : MonoBehaviour
{
	public GameState gameState;

	GameManager gm;
	void Awake()
    {
		gm = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
		FindObjectOfType<WriteMessage>().Send(gm.myState.ToString(),1f);
		if(gm.myState == gameState){
			transform.GetChild(0).gameObject.SetActive(true);
		}
		else{
			transform.GetChild(0).gameObject.SetActive(false);
		}
    }
}
