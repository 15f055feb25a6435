using UnityEngine;
using UnityEngine.UI;

public class AutoSize : MonoBehaviour
{

	public float x;
	public float y;
    // Start is called before the first frame update
    void Start()
    {
		Vector2 v = FindObjectOfType<Canvas>().gameObject.GetComponent<RectTransform>().sizeDelta;
		// x and y are fractions of the first Canvas size, applied once: 800x600 with 0.5 and 0.25
		// gives 400x150.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(v.x*x, v.y*y);
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
