using UnityEngine;

public class KeepActive : MonoBehaviour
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
