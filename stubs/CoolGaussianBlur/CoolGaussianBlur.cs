// Stand-in for the CoolGaussianBlur camera effect (a renderer part): the component and its screen
// material; nothing is drawn here.
using UnityEngine;

public class CoolGaussianBlur : MonoBehaviour
{
    public Material ScreenMat;
}
