using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that plays the game's sounds. There is no audio device here, so playing a clip
/// records it: CurrentMusic is the music that would be heard, LastEffect the last effect heard.
/// Switches and volumes come from the settings panel (BackSoundEnable/OtherSoundEnable and
/// MessageLogic.event_SetSound: type 1 effects, type 2 music) and start from the stored prefs.
/// </summary>
public class SoundHelper : MonoBehaviour
{
    public static SoundHelper Self;

    bool backSoundEnable = true;
    bool otherSoundEnable = true;
    float backVolume = 0.25f;
    float otherVolume = 0.25f;

    string backSoundName = string.Empty;
    string lastEffect = string.Empty;
    Dictionary<SoundType, string> channels = new Dictionary<SoundType, string>();

    private SoundHelper()
    {
        Self = this;
    }

    void Awake()
    {
        Self = this;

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
            if (!value)
            {
                channels.Clear();
            }
        }
    }

    public float BackVolume
    {
        get
        {
            return backVolume;
        }
    }

    public float OtherVolume
    {
        get
        {
            return otherVolume;
        }
    }

    bool IsEffectAudible
    {
        get
        {
            return otherSoundEnable && otherVolume > 0;
        }
    }

    /// <summary>
    /// The music being heard, or empty when music is off, muted or stopped.
    /// </summary>
    public string CurrentMusic
    {
        get
        {
            return backSoundEnable && backVolume > 0 ? backSoundName : string.Empty;
        }
    }

    public string LastEffect
    {
        get
        {
            return lastEffect;
        }
    }

    /// <summary>
    /// The clip playing on a channel, or empty.
    /// </summary>
    public string Playing(SoundType type)
    {
        if (type == SoundType.backSound)
        {
            return CurrentMusic;
        }
        string name;
        return channels.TryGetValue(type, out name) ? name : string.Empty;
    }
    #endregion

    #region Play
    /// <summary>
    /// Fire-and-forget effect, heard after delay seconds.
    /// </summary>
    public void PlayOneShot(string clipName, SoundType type, float delay = 0f)
    {
        if (delay > 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine(DelayOneShot(clipName, delay));
        }
        else
        {
            OneShot(clipName);
        }
    }

    IEnumerator DelayOneShot(string clipName, float delay)
    {
        yield return new WaitForSeconds(delay);
        OneShot(clipName);
    }

    void OneShot(string clipName)
    {
        if (IsEffectAudible)
        {
            lastEffect = clipName;
        }
    }

    /// <summary>
    /// Plays on the channel of type, replacing what it played. The music clip is kept and heard
    /// whenever the music switch stored in the prefs is on.
    /// </summary>
    public void PlaySound(string clipName, SoundType type)
    {
        if (type == SoundType.backSound)
        {
            backSoundName = clipName;
            backSoundEnable = PlayerPrefs.GetInt("IsBackSoundOpen") == 1;
            return;
        }

        if (IsEffectAudible)
        {
            channels[type] = clipName;
            lastEffect = clipName;
        }
    }

    public void StopSound(SoundType type)
    {
        if (type == SoundType.backSound)
        {
            backSoundName = string.Empty;
        }
        else
        {
            channels.Remove(type);
        }
    }
    #endregion
}
