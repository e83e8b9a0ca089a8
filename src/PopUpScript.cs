/*
 * Shows or hides a popup canvas and swaps it with a pause button: ExitPress shows the canvas and
 * its close button and disables pause, and ClosePress reverses all three.
 */
using UnityEngine.UI;
using UnityEngine;

public class PopUpScript : MonoBehaviour
{


    public Canvas canvasPopup;
    public Button pauseButton;
    public Button closePopupButton;
    void Start()
    {
        canvasPopup = canvasPopup.GetComponent<Canvas>();
        pauseButton = pauseButton.GetComponent<Button>();
        closePopupButton = closePopupButton.GetComponent<Button>();
        // The popup and its close button start disabled, so nothing shows until ExitPress runs.
        canvasPopup.enabled = false;
        closePopupButton.enabled = false;
    }

    public void ExitPress()
    {
        canvasPopup.enabled = true;
        closePopupButton.enabled = true;
        pauseButton.enabled = false;
    }

    public void ClosePress()
    {
        canvasPopup.enabled = false;
        closePopupButton.enabled = false;
        pauseButton.enabled = true;
    }
}
