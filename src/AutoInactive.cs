using UnityEngine;
using UnityEngine.UI;

public class AutoInactive : MonoBehaviour
{

	public float timer;
	bool isActive =false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		// isActive starts false, so the first frame with time left calls SetActive(true).
		timer -= Time.deltaTime;
		if(timer<=0.0f){
			if(isActive){
				gameObject.SetActive(false);
				isActive=false;
			}
		}
		else{
			if(!isActive){
				gameObject.SetActive(true);
				isActive=true;
			}
		}
	}

	public void SetTime(float value){
		timer = value;
		// Activation is required because Update, and so the countdown, never runs while inactive.
		gameObject.SetActive(true);	

	}
}
