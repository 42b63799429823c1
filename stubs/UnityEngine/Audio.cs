// Stand-in for Unity's UnityEngine.AudioSource: nothing is heard; it prints each clip as it starts and plays it for the clip's length in game time.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;

        [NonSerialized]
        private float endTime = -1f;

        public bool isPlaying
        {
            get { return endTime >= 0f && (loop || Time.time < endTime); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            Debug.Log("Sound: " + clip.name + (delay > 0f ? " (in " + delay.ToString("0.##") + " s)" : ""));
            endTime = Time.time + delay + clip.length / Math.Max(Math.Abs(pitch), 0.01f);
        }

        public void Stop()
        {
            endTime = -1f;
        }
    }
}
