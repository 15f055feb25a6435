using UnityEngine;

public class SelectBetween2 : MonoBehaviour
{

	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;
	// Start is called before the first frame update
	void Start()
    {
        
    }

	/// <summary>
	/// Despite the name, this leaves obj3 active as the default option.
	/// </summary>
	public void SetBothInactive(){
		obj1.SetActive(false);
		obj2.SetActive(false);
		obj3.SetActive(true);
	}

	/// <summary>
	/// Each Chose method leaves exactly one of the three objects active.
	/// </summary>
	public void Chose1() {
		obj1.SetActive (true);
		obj2.SetActive (false);
		obj3.SetActive(false);
	}

	public void Chose2() {
		obj2.SetActive (true);
		obj1.SetActive (false);
		obj3.SetActive(false);
	}

	public void Chose3() {
		obj3.SetActive(true);
		obj1.SetActive (false);
		obj2.SetActive(false);
	}

	// Update is called once per frame
	void Update()
    {
        
    }
}
