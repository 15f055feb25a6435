using UnityEngine;

public class blabla : MonoBehaviour
{
	public GameObject prefab;
	
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
	    prefab.SetActive(true);
    }
}
