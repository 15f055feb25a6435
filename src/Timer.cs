using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts time down and shows it as minutes and seconds while not paused.
/// </summary>
public class Timer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!Paused)
        {
            time -= Time.deltaTime;
            // Minutes under 10 get a leading "0"; for seconds under 10 this writes "0" and the next
            // line adds the digit, e.g. 65 s gives "01:05".
            string toPut = (time < 600 ? "0" : "") + (time < 60 ? 0 : ((int)(time / 60))).ToString() + ":" + ((time % 60) < 10 ? 0 : ((int)time % 60));
            if((time % 60) < 10)
            {
                toPut += (int)time % 10;
            }
            transform.GetChild(0).gameObject.GetComponent<Text>().text = toPut;
        }
    }


    public float time;
    public bool Paused;
}
