using UnityEngine;
using UnityEngine.UI;

public class Floor : MonoBehaviour
{
	 // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	/// <summary>
	/// Runs only when this object's collider is clicked, then calls Ethan.DeleteOtherSelections.
	/// </summary>
	private void OnMouseDown() {
		Ethan.DeleteOtherSelections();
	}
}
