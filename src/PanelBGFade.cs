using UnityEngine;

/// <summary>
/// Black backdrop behind menus and pop-ups. Its Animator plays the "FadeIn" and "FadeOut"
/// triggers; the backdrop is switched off fadeTime seconds after a fade-out.
/// </summary>
public class PanelBGFade : MonoBehaviour
{
    public float fadeTime = 0.3f;

    public void FadeIn()
    {
        // A fade-in cancels a switch-off still pending from a fade-out.
        CancelInvoke("TurnOff");
        GetComponent<Animator>().SetTrigger("FadeIn");
    }

    public void FadeOut()
    {
        GetComponent<Animator>().SetTrigger("FadeOut");
        Invoke("TurnOff", fadeTime);
    }

    void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
