// Stand-in for Unity's audio: clips are blank art, and a source keeps what it was asked to play instead
// of making a sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        /// <summary>Every clip played, in order, as a listener would have heard it.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null && !mute) Played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && !mute) Played.Add(oneShot);
        }
    }
}
