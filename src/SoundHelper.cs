using System.Collections;
using UnityEngine;

/// <summary>
/// Scene singleton that plays the game's sounds: an AudioSource for each SoundType channel, the clip
/// loaded from Resources by its name. The music channel plays at the music switch and volume, the
/// others at the effects switch and volume. Switches come from the settings panel
/// (BackSoundEnable/OtherSoundEnable), volumes from MessageLogic.event_SetSound (type 1 effects,
/// type 2 music); both start from the stored prefs.
/// </summary>
public class SoundHelper : MonoBehaviour
{
    public static SoundHelper Self;

    AudioSource[] sources;
    bool backSoundEnable = true;
    bool otherSoundEnable = true;
    float backVolume = 0.25f;
    float otherVolume = 0.25f;

    private SoundHelper()
    {
        Self = this;
    }

    void Awake()
    {
        // On a first launch both switches start on, so the settings panel does not mute the game.
        if (!PlayerPrefs.HasKey("IsBackSoundOpen"))
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 1);
        }
        if (!PlayerPrefs.HasKey("IsOptSoundOpen"))
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 1);
        }
        backVolume = PlayerPrefs.GetInt("IsBackSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_BGMUSIC", 0.25f) : 0f;
        otherVolume = PlayerPrefs.GetInt("IsOptSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT", 0.25f) : 0f;

        sources = new AudioSource[System.Enum.GetValues(typeof(SoundType)).Length];
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
        }
        SetSources();
        MessageLogic.event_SetSound += OnSetSound;
    }

    void OnDestroy()
    {
        MessageLogic.event_SetSound -= OnSetSound;
    }

    void OnSetSound(int type, bool On_Off, float value)
    {
        if (type == 1)
        {
            otherVolume = On_Off ? value : 0f;
        }
        else if (type == 2)
        {
            backVolume = On_Off ? value : 0f;
        }
        SetSources();
    }

    void SetSources()
    {
        for (int i = 0; i < sources.Length; i++)
        {
            bool music = i == (int)SoundType.backSound;
            sources[i].mute = !(music ? backSoundEnable : otherSoundEnable);
            sources[i].volume = music ? backVolume : otherVolume;
        }
    }

    #region State
    public bool BackSoundEnable
    {
        get
        {
            return backSoundEnable;
        }
        set
        {
            backSoundEnable = value;
            SetSources();
        }
    }

    public bool OtherSoundEnable
    {
        get
        {
            return otherSoundEnable;
        }
        set
        {
            otherSoundEnable = value;
            SetSources();
        }
    }
    #endregion

    #region Play
    /// <summary>
    /// Plays the clip once on the channel of type, after delay seconds.
    /// </summary>
    public void PlayOneShot(string clipName, SoundType type, float delay = 0f)
    {
        StartCoroutine(PlayOneShotLater(clipName, type, delay));
    }

    IEnumerator PlayOneShotLater(string clipName, SoundType type, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        sources[(int)type].PlayOneShot(Resources.Load<AudioClip>(GameConfig.SoundResPath + clipName));
    }

    /// <summary>
    /// Plays the clip on the channel of type; music loops, and follows the music switch stored in
    /// the prefs again (the login screen turns it off).
    /// </summary>
    public void PlaySound(string clipName, SoundType type)
    {
        if (type == SoundType.backSound)
        {
            BackSoundEnable = PlayerPrefs.GetInt("IsBackSoundOpen") == 1;
        }
        AudioSource source = sources[(int)type];
        source.clip = Resources.Load<AudioClip>(GameConfig.SoundResPath + clipName);
        source.loop = type == SoundType.backSound;
        source.Play();
    }

    public void StopSound(SoundType type)
    {
        sources[(int)type].Stop();
    }
    #endregion
}
