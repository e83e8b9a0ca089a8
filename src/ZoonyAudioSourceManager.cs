/*
 * Holds the audio sources a character plays, such as spawnAudioSource used by ZoonyAnimation.
 */
using UnityEngine;
using UnityEngine.UI;
public class ZoonyAudioSourceManager : MonoBehaviour
{
    public AudioSource spawnAudioSource;
    public AudioSource cheeringAudioSource;
    public AudioSource zoonyAudioSource;
}
