using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the map camera and moves it to the position kept for the map shown.
/// </summary>
public class CameraPosition : MonoBehaviour
{
    public static CameraPosition ins;

    /// <summary>
    /// One camera position per map, in map order.
    /// </summary>
    public List<Vector3> mapPositions;

    void Awake()
    {
        ins = this;
    }

    public void AwakeFunctionNewCode()
    {
        Debug.Log("CameraPosition AwakeFunctionNewCode");
        transform.position = mapPositions[MapController.ins._mapNumber - 1];
    }
}
