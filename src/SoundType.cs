/// <summary>
/// Sound channels. backSound is the looping music; every other type is an effect.
/// </summary>
public enum SoundType
{
    uiSound,
    deskSound,
    playerSound,
    effectSound,
    chatSound,
    pokerSound,
    backSound,
}
