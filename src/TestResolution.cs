/*
 * Logs the display's current resolution and the game window's width and height at startup.
 */
using UnityEngine;

public class TestResolution : MonoBehaviour
{
    private void Start()
    {
        Debug.Log(Screen.currentResolution);
        Debug.Log(Screen.width + " X " + Screen.height);
    }
}
