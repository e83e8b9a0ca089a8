/*
 * Logs the call and the color letter it receives; every case in the switch, 'A' to 'F', breaks
 * without any further action.
 */
using UnityEngine;

public class SpecialZoonies : MonoBehaviour
{
    #region Field

    #endregion

    #region Function

    public void ClickOnSpecialZoonies(char color)
    {
        Debug.Log("ClickOnSpecialZoonies");
        Debug.Log("Color : " + color);

        switch (color)
        {
            case 'A':
                break;
            case 'B':
                break;
            case 'C':
                break;
            case 'D':
                break;
            case 'E':
                break;
            case 'F':
                break;
        }
    }


    #endregion
}
