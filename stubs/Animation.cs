// Stand-in for Unity's particle systems and animation: they keep their state; nothing moves or is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10;
        public bool isPlaying = true;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, float> parameters = new();

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value != 0;
        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class Animation : Component
    {
        public string playing;

        /// <summary>
        /// Unity's Play returns false for a clip it lacks; this stub records any name.
        /// </summary>
        public void Play(string animation) => playing = animation;

        public void Stop(string animation)
        {
            if (playing == animation)
            {
                playing = null;
            }
        }
    }
}
