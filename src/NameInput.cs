/*
 * Removes '@', '#' and '$' from an InputField every frame, caps its length at 13, and saves the
 * text to PlayerPrefs on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameInput : MonoBehaviour
{

	private InputField text;

	private void Awake() {
		text = GetComponent<InputField>();
	}

	public void CheckForSpecialCharacters(){
		int index = 0;
		foreach(char c in text.text){
			switch(c){
				case '@':
					// foreach walks the original string while the field gets a shorter copy, so
					// index is stepped back to stay aligned: in "a@b" the '@' at 1 is removed and
					// 'b' is then at 1.
					text.text = text.text.Remove(index--,1);
					break;
				case '#':
					text.text = text.text.Remove(index--,1);
					break;
				case '$':
					text.text = text.text.Remove(index--,1);
					break;
			}
			index ++;
		}
	}

    public void ModifyValue(){
	    PlayerPrefs.SetString("name",text.text);

    }

	// Update is called once per frame
	void Update()
    {
		CheckForSpecialCharacters();
		if(text.text.Length >13){
			// Drops only one trailing character per frame, so a longer paste shrinks over several
			// frames.
			text.text = text.text.Substring(0,text.text.Length-1);
		}
	}
}
