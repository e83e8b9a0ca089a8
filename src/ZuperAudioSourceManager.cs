/*
 * Holds two audio source references, zuperAudio and zuperZoonyAudio, for other scripts.
 */
using UnityEngine;

public class ZuperAudioSourceManager : MonoBehaviour
{
    public AudioSource zuperAudio;
    public AudioSource zuperZoonyAudio;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
