// Stand-in for Unity's audio: what a source plays is heard, listed by clip name, while an AudioListener is enabled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Component
    {
        public static readonly List<string> heard = new();
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip)
        {
            if (clip && gameObject.activeInHierarchy && Object.FindObjectsOfType<AudioListener>().Any(l => l.enabled))
            {
                AudioListener.heard.Add(clip.name);
            }
        }
    }
}
