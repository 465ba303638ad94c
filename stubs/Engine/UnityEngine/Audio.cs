// Stand-in for UnityEngine's AudioClip and AudioSource (the engine cannot be had here): there are no speakers, so a
// source keeps what it plays, and the host shows it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        // What the source plays, a one-shot too (a blank clip never ends), until it stops.
        public AudioClip Playing { get; private set; }

        public void Play()
        {
            Playing = clip;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Playing = clip;
        }

        public void Stop()
        {
            Playing = null;
        }
    }
}
