/*
 * Shows a message panel for a set time: Write activates the object, sets the text, makes the image
 * opaque and arms the timer, and Update counts it down, then clears the text, applies the
 * transparent colour and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chat : MonoBehaviour
{
    public Text WhereToWrite;
    public Image myImage;
    public Color32 OpacColor;
    public Color32 TransparentColor;
    float timer;
    // Use this for initialization
    void Start()
    {
        myImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (timer >= 0)
        {
            timer -= Time.deltaTime;
            myImage.color = OpacColor;
        }
        else
        {
            WhereToWrite.text = null;
            myImage.color = TransparentColor;
            gameObject.SetActive(false);
        }
    }

    public void Write(string text, float time)
    {
        gameObject.SetActive(true);
        WhereToWrite.text = text;
        myImage.color = OpacColor;
        timer = time;
    }
}
