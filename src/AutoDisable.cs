using UnityEngine;
using UnityEngine.UI;

public class AutoDisable : MonoBehaviour
{
	public float timer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		// Once inactive, Update stops; re-enabling with a negative timer disables again next
		// frame.
		timer -= Time.deltaTime;
		if(timer<0.0f && gameObject.activeSelf){
			gameObject.SetActive(false);
		}
	}
}
