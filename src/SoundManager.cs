/*
 * Keeps one audio manager alive across scenes, holding the music source, a shared effect source
 * and several dedicated sources. Awake loads the music and effect switches from PlayerPrefs and
 * mutes the sources to match. A switch is 1 when the channel plays and 0 when it is muted, and a
 * missing key defaults to 1. Each toggle flips a source's mute, stores the new value, plays a
 * click and refreshes the map or game board icons. Map and game board music change through
 * SwitchMusic, which fades out, swaps the clip, and for maps the mixer group, then fades back in
 * to the volume read in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy is destroyed, so other code reaches the
    /// manager through this field.
    /// </summary>
    public static SoundManager ins;

    /// <summary>
    /// 1 while music plays and 0 while muted; kept equal to the "Music" preference and to
    /// musicSource.mute. soundEffect does the same for effects.
    /// </summary>
    private int music;
    private int soundEffect;
    
    public AudioSource musicSource, soundEffectSource;

    [Header("Audio Source")]
    public AudioSource uiOpenAudio;
    public AudioSource uiCloseAudio;
    public AudioSource vaseAudio;
    public AudioSource jarAudio;

    [Header("Group Mixer")]
    public AudioMixerGroup zuperMixer;
    public AudioMixerGroup zoony_zuperMixer;
    public AudioMixerGroup soundEffectsMixer;

    [Header("Music")]
    public AudioMixerGroup greenMapMixer;
    public AudioClip mapMusic;
    public AudioClip gameboardMusic;
    public AudioClip newZuperMusic;

    public AudioMixerGroup boatMapMixer;
    public AudioClip boatLevelMusic;
    public AudioClip boatGameboardMusic;

    public AudioMixerGroup rockMapMixer;
    public AudioClip rockLevelMusic;
    public AudioClip rockGameboardMusic;

    [Header("Other")]
    public AudioClip vaseEffect;
    public AudioClip chainEffect;
    public AudioClip jarEffect;

    [Header("UI")]
    public AudioClip winMusic;
    public AudioClip loseMusic;
    public AudioClip popUpUISound;
    public AudioClip clickOff;
    public AudioClip clickOn;

    [Header("Zoony")]
    public AudioClip selectZoonySound;
    public AudioClip zoonyCanNotMoveSound;
    public AudioClip zoonySpawnSound;
    public AudioClip shortMatch;
    public AudioClip longMatch;
    public AudioClip rightFootMove;
    public AudioClip leftFootMove;
    public AudioClip cheeringSound;

    [Header("Zuper")]
    public AudioClip zuperSlideIn;
    public AudioClip zuperSlideOut;
    public AudioClip zuperZoonyStaffRaise;
    public AudioClip zuperMoveSound;
    public AudioClip whiteZuper;
    public AudioClip greenZuper;
    public AudioClip blueZuper;
    public AudioClip brownZuper;
    public AudioClip purpleZuper;

    private Coroutine musicCoroutine;
    private bool isNewZuperMusicPlayed;

    /// <summary>
    /// True when the flag is 0, that is when the channel is muted; the UI and effect methods play
    /// only while GetSound is false.
    /// </summary>
    public bool GetMusic
    {
        get
        {
            return music == 0;
        }
    }
    public bool GetSound
    {
        get
        {
            return soundEffect == 0;
        }
    }
    /// <summary>
    /// Volume change applied on each frame of a fade; with volume 0.8 and a step of 0.25, the fade
    /// out takes four frames and the fade in four more.
    /// </summary>
    [Range(0, 1)] public float timeToSwichMusic;
    /// <summary>
    /// True from the start of SwitchMusic until its fade in ends; the play methods use it to stop a
    /// fade that is still running.
    /// </summary>
    private bool isSwitchMusicWorking;
    /// <summary>
    /// Target for every fade in, read from musicSource once in Awake before any fade has run.
    /// </summary>
    private float currentVolume;

    #region Function

    void Awake()
    {
        // Destroy takes effect at the end of the frame, so a duplicate still runs the rest of
        // Awake.
        if (ins == null)
        {
            DontDestroyOnLoad(gameObject);
            ins = this;
        }
        else if (ins != this)
            Destroy(gameObject);

        // A missing key counts as switched on, and the value is written back so later reads find
        // it.
        if (!PlayerPrefs.HasKey("Music"))
        {
            music = 1;
            PlayerPrefs.SetInt("Music", music);
        }
        else
            music = PlayerPrefs.GetInt("Music");

        if (!PlayerPrefs.HasKey("SoundEffect"))
        {
            soundEffect = 1;
            PlayerPrefs.SetInt("SoundEffect", soundEffect);
        }
        else
            soundEffect = PlayerPrefs.GetInt("SoundEffect");

        musicSource.mute = music == 0;
        soundEffectSource.mute = soundEffect == 0;

        currentVolume = musicSource.volume;
    }
    void Start()
    {
        // Shows the loaded mute states on the map screen icons.
        UIMapController.ins.MusicIcon(musicSource.mute);
        UIMapController.ins.SoundIcon(soundEffectSource.mute);
    }

    /// <summary>
    /// The two music toggles differ only in which UI gets the icon update; the same holds for the
    /// two effect toggles.
    /// </summary>
    public void SetMuteForMusicSource_Map()
    {
        musicSource.mute = !musicSource.mute;
        
        if (musicSource.mute)
        {
            music = 0;
            // The click goes through PlayOpenUI or PlayCloseUI, which check the effect switch, so
            // it stays silent while effects are muted, whichever channel is toggled.
            PlayOpenUI();
            PlayerPrefs.SetInt("Music", music);
        }
        else
        {
            music = 1;
            PlayCloseUI();
            PlayerPrefs.SetInt("Music", music);
        }

        UIMapController.ins.MusicIcon(musicSource.mute);
    }
    public void SetMuteForSoundEffectSource_Map()
    {
        soundEffectSource.mute = !soundEffectSource.mute;

        if (soundEffectSource.mute)
        {
            soundEffect = 0;
            PlayOpenUI();
            PlayerPrefs.SetInt("SoundEffect", soundEffect);
        }
        else
        {
            soundEffect = 1;
            PlayCloseUI();
            PlayerPrefs.SetInt("SoundEffect", soundEffect);
        }

        UIMapController.ins.SoundIcon(soundEffectSource.mute);
    }
    public void SetMuteForMusicSource_GameBoard()
    {
        musicSource.mute = !musicSource.mute;

        if (musicSource.mute)
        {
            music = 0;
            PlayOpenUI();
            PlayerPrefs.SetInt("Music", music);
        }
        else
        {
            music = 1;
            PlayCloseUI();
            PlayerPrefs.SetInt("Music", music);
        }

        UI_Manager_script.ins.MusicIcon(musicSource.mute);
    }
    public void SetMuteForSoundEffectSource_GameBoard()
    {
        soundEffectSource.mute = !soundEffectSource.mute; 

        if (soundEffectSource.mute)
        {
            soundEffect = 0;
            PlayOpenUI();
            PlayerPrefs.SetInt("SoundEffect", soundEffect);
        }
        else
        {
            soundEffect = 1;
            PlayCloseUI();
            PlayerPrefs.SetInt("SoundEffect", soundEffect);
        }

        UI_Manager_script.ins.SoundIcon(soundEffectSource.mute);
    }

    public void PlayMapMusic()
    {
        if (isSwitchMusicWorking)
        {
            // Stopping mid-fade would leave the volume part way down, so it is reset before the
            // next fade starts.
            StopCoroutine(musicCoroutine);
            musicSource.volume = currentVolume;
        }

        // lastMapPlayed 1, 2 or 3 picks the clip and mixer group name; any other value starts no
        // music.
        if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 1)
        {
            musicCoroutine = StartCoroutine(SwitchMusic(mapMusic, "GreenMap"));
        }
        else if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 2)
        {
            musicCoroutine = StartCoroutine(SwitchMusic(boatLevelMusic, "BoatMap"));
        }
        else if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 3)
        {
            musicCoroutine = StartCoroutine(SwitchMusic(rockLevelMusic, "RockMap"));
        }
    }
    public void PlayGameBoardMusic()
    {
        if (isSwitchMusicWorking)
        {
            StopCoroutine(musicCoroutine);
            musicSource.volume = currentVolume;
        }
        
        if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 1)
        {
            // No map name is passed, so the mixer group set by the last map music stays in use.
            musicCoroutine = StartCoroutine(SwitchMusic(gameboardMusic));
        }
        else if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 2)
        {
            musicCoroutine = StartCoroutine(SwitchMusic(boatGameboardMusic));
        }
        else if (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed == 3)
        {
            musicCoroutine = StartCoroutine(SwitchMusic(rockGameboardMusic));
        }
    }
    public void PlayNewZuperMusic()
    {
        if (isSwitchMusicWorking)
        {
            StopCoroutine(musicCoroutine);
            musicSource.volume = currentVolume;
        }

        // Swaps the clip at once, with no fade, and keeps the current mixer group.
        musicSource.clip = newZuperMusic;
        musicSource.Play();
    }
    IEnumerator ChangeFromNewZuperToMapMusic()
    {
        yield return new WaitForSeconds(musicSource.clip.length);
    }

    public void ChangeFromNewZuperToMapMusicTest()
    {
        PlayMapMusic();
    }


    public void PlayVaseSound()
    {
        // Vase and jar play through their own sources, which the mute toggles do not change; chain
        // uses the shared effect source.
        vaseAudio.PlayOneShot(vaseEffect);
    }
    public void PlayChainSound()
    {
        soundEffectSource.PlayOneShot(chainEffect);
    }
    public void PlayJarSound()
    {
        jarAudio.PlayOneShot(jarEffect);
    }
    /// <summary>
    /// Must be run with StartCoroutine. It replaces the music clip, waits one clip length, then
    /// stops the source, which stays silent until another music method runs.
    /// </summary>
    public IEnumerator PlayWinMusic()
    {
        musicSource.clip = winMusic;
        musicSource.Play();
        yield return new WaitForSeconds(musicSource.clip.length);
        musicSource.Stop();
    }
    public IEnumerator PlayLoseMusic()
    {
        musicSource.clip = loseMusic;
        musicSource.Play();
        yield return new WaitForSeconds(musicSource.clip.length);
        musicSource.Stop();
    }
    public void PlayShortMatchZoony()
    {
        soundEffectSource.PlayOneShot(shortMatch);
    }
    public void PlayLongMatchZoony()
    {
        soundEffectSource.PlayOneShot(longMatch);
    }

    public void PlayPopUpUI()
    {
        if (!ins.GetSound)
        {
            soundEffectSource.PlayOneShot(popUpUISound);
        }
    }
    public void PlayOpenUI()
    {
        if (!ins.GetSound)
        {
            uiOpenAudio.PlayOneShot(clickOn);
        }
    }
    public void PlayCloseUI()
    {
        if (!ins.GetSound)
        {
            uiCloseAudio.PlayOneShot(clickOff);
        }
    }
    public void TurnOnZuperZoonyStaffRaiseSound()
    {
        // Plays the AudioSource held by the current zuper's ZuperAudioSourceManager only while
        // effects are on; the off method stops it whatever the setting.
        if (LevelController.ins.CurrentZuperZoonyPro != null && !ins.GetSound)
        {
            LevelController.ins.CurrentZuperZoonyPro.GetComponent<ZuperAudioSourceManager>().zuperZoonyAudio.Play();
        }
    }
    public void TurnOffZuperZoonyStaffRaiseSound()
    {
        if (LevelController.ins.CurrentZuperZoonyPro != null)
        {
            LevelController.ins.CurrentZuperZoonyPro.GetComponent<ZuperAudioSourceManager>().zuperZoonyAudio.Stop();
        }
    }
    /// <summary>
    /// Fades out by timeToSwichMusic per frame, since a zero-second wait yields one frame. It then
    /// clamps to 0, starts the new clip and sets the mixer group for "GreenMap", "BoatMap" or
    /// "RockMap"; an empty name keeps the current group.
    /// </summary>
    public IEnumerator SwitchMusic(AudioClip music, string mapName = "")
    {
        isSwitchMusicWorking = true;

        while (musicSource.volume > 0)
        {
            musicSource.volume -= timeToSwichMusic;
            yield return new WaitForSeconds(0);
        }

        musicSource.volume = 0;
        musicSource.clip = music;
        musicSource.Play();

        if (mapName == "GreenMap")
        {
            musicSource.outputAudioMixerGroup = greenMapMixer;
        }else if (mapName == "BoatMap")
        {
            musicSource.outputAudioMixerGroup = boatMapMixer;
        }else if (mapName == "RockMap")
        {
            musicSource.outputAudioMixerGroup = rockMapMixer;
        }

        // Half a second of the new clip plays at volume 0 before the fade in begins.
        yield return new WaitForSeconds(0.5f);

        while (musicSource.volume < currentVolume)
        {
            musicSource.volume += timeToSwichMusic;
            yield return new WaitForSeconds(0);
        }

        // The last step can overshoot currentVolume, so the volume is set to it exactly.
        musicSource.volume = currentVolume;
        isSwitchMusicWorking = false;
    }

    public void SetSoundEffectMixer()
    {
        // Routes the shared effect source to the effects mixer group.
        soundEffectSource.outputAudioMixerGroup = soundEffectsMixer;
    }

    #endregion
}
