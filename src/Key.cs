/*
 * A ScriptableObject asset, creatable from the editor's Create menu, that holds one text string.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Key", menuName = "Key", order = 0)]
public class Key : ScriptableObject
{
    public string text;
}
