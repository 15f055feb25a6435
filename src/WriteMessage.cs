using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message for appearTime seconds, then fades its background over fadeTime.
/// </summary>
public class WriteMessage : MonoBehaviour
{
    public float fadeTime;
    public float currentTime;
    public float appearTime;
    Text whereToWrite;
    Image myImage;
    public Color32 startColor;
    Color32 sentColor;


    public void Send(string message, float time)
    {
        Send(message, time, startColor);
    }

    public static void Send()
    {

    }

    public void Send(string message, float time, Color32 color)
    {
        myImage.color = sentColor = color;
        appearTime = time;
        // currentTime restarts at fadeTime so the fade runs from full colour down to transparent.
        currentTime = fadeTime;
        whereToWrite.text = message;
    }
    // Use this for initialization
    void Start()
    {
        whereToWrite = transform.GetChild(0).gameObject.GetComponent<Text>();
        myImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentTime <= 0)
        {
            whereToWrite.text = null;
        }

        if (appearTime >= 0)
        {
            appearTime -= Time.deltaTime;
        }
        else
        {
            currentTime -= Time.deltaTime;
            // The fade ratio goes from 1 to 0, e.g. halfway through fadeTime the alpha is half of
            // the sent colour's.
            myImage.color = Color32.Lerp(new Color32(sentColor.r, sentColor.g, sentColor.b, 0), sentColor, currentTime / fadeTime);
        }
    }
}
