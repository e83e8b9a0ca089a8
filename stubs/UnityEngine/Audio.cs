// Stand-in for the Unity engine (AudioSource, AudioClip, UnityEngine.Audio.AudioMixerGroup): no sound; a source
// keeps its settings, whether it plays, and the names of the clips it played, in order.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds (settable here: the host makes placeholder clips).</summary>
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        /// <summary>Names of the clips played (Play and PlayOneShot), in order.</summary>
        [NonSerialized] public List<string> played = new List<string>();
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) played.Add(clip.name);
        }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c.name); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
