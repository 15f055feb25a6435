/*
 * Empty component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SimpleAds : MonoBehaviour
{
    
}
