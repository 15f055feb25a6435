using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class InstaLoader : MonoBehaviour
{

	
	// Start is called before the first frame update
	void Start()
    {

		StartCoroutine(waitABit());
		
		
	}

	IEnumerator waitABit(){
		// WaitForSeconds uses scaled time, so a zero timeScale would stall the scene load.
		yield return new WaitForSeconds(1.0f);
		// The scene is loaded by name and must be in the build scene list.
		SceneManager.LoadScene("StartScene");
	}

	// Update is called once per frame
	void Update()
    {
	}
}
