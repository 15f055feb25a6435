/*
 * Each frame resizes this RectTransform to fractions of the screen, e.g. widthRaport 0.5 on a
 * 1920-pixel-wide screen gives a width of 960.
 */
using UnityEngine;

public class WindowScaler : MonoBehaviour
{
    public float widthRaport;
    public float heightRaport;
    RectTransform myTransform;
    // Use this for initialization
    void Start()
    {
        myTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        myTransform.sizeDelta = new Vector2(Screen.width * widthRaport, Screen.height * heightRaport);
    }
}
