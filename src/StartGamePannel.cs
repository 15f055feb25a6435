/*
 * Shows an Image in startColor, waits waitTillFade seconds, then fades it to endColor over
 * FadeDuration seconds and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGamePannel : MonoBehaviour
{
	Image myPanel;
	public Color32 startColor;
	public Color32 endColor;
	public float waitTillFade;
	public float FadeDuration;
	public float currentFadeDuration;
	public float waitTillFadeTimer;
	

	public void Awake() {
		myPanel = GetComponent<Image>();
		currentFadeDuration=FadeDuration;
		waitTillFadeTimer = waitTillFade;
		myPanel.color = startColor;
		
	}
	// Start is called before the first frame update
	void Start()
    {
		
	}

    // Update is called once per frame
    void Update()
    {
		if(waitTillFadeTimer<=0.0f){
			if(currentFadeDuration>0.0f){
				currentFadeDuration -= Time.deltaTime;
				// With FadeDuration 2 and 0.5 seconds left, t is 0.25, so the color is a quarter
				// of the way from endColor back toward startColor.
				myPanel.color = Color.Lerp(endColor,startColor,currentFadeDuration/FadeDuration);
			}
			else{
				// When FadeDuration is 0 this branch is reached at once, so the division above
				// never divides by zero.
				gameObject.SetActive(false);
			}
		}
		else{
			waitTillFadeTimer -= Time.deltaTime;
		}
	}
}
