/*
 * Declares a component with no fields or methods.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class ZuperManager : MonoBehaviour
{
}
