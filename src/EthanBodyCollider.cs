using UnityEngine;
using UnityEngine.UI;
public class EthanBodyCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Needs a collider on this object and an Ethan on its direct parent.
    /// </summary>
    public void OnMouseDown()
    {
        transform.parent.GetComponent<Ethan>().Clicked();
    }
}
