using UnityEngine;

/// <summary>
/// Scene singleton that plays the game's sounds. There is no audio device here, so playing music
/// records it as CurrentMusic, the music that would be heard; effects leave nothing behind.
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
    #endregion

    #region Play
    /// <summary>
    /// Fire-and-forget effect, heard after delay seconds; with no audio device nothing is kept.
    /// </summary>
    public void PlayOneShot(string clipName, SoundType type, float delay = 0f)
    {
    }

    /// <summary>
    /// Plays on the channel of type. The music clip is kept and heard whenever the music switch
    /// stored in the prefs is on; other channels are effects.
    /// </summary>
    public void PlaySound(string clipName, SoundType type)
    {
        if (type == SoundType.backSound)
        {
            backSoundName = clipName;
            backSoundEnable = PlayerPrefs.GetInt("IsBackSoundOpen") == 1;
        }
    }

    public void StopSound(SoundType type)
    {
        if (type == SoundType.backSound)
        {
            backSoundName = string.Empty;
        }
    }
    #endregion
}
