// Stand-in for UnityEngine.AudioSource: clip, volume, pitch, loop and mute as state; playing runs from Play until Stop, or until the clip's length has passed in game time (never for a loop or a clip without length). Nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        private bool playing;
        private bool paused;
        private float startedAt;   // Time.time at which the clip position was startOffset
        private float startOffset; // clip position in seconds at startedAt
        private float oneShotEnd = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                if (Time.time < oneShotEnd) return true;
                if (!playing || paused) return false;
                if (!loop && clip != null && clip.length > 0f && Position() >= clip.length)
                {
                    playing = false;
                    startOffset = 0f;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing) return startOffset;
                float t = paused ? startOffset : Position();
                if (clip != null && clip.length > 0f && loop) t %= clip.length;
                return t;
            }
            set
            {
                startOffset = Mathf.Max(0f, value);
                startedAt = Time.time;
            }
        }

        private float Position()
        {
            return startOffset + Mathf.Max(0f, Time.time - startedAt) * Mathf.Abs(pitch);
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        /// <summary>Starts the clip after the delay (playing counts from now).</summary>
        public void PlayDelayed(float delay)
        {
            if (!CanPlay()) return;
            if (playing) startOffset = 0f; // a second Play starts over
            playing = true;
            paused = false;
            startedAt = Time.time + Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            startOffset = 0f;
            oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            startOffset = Position();
            paused = true;
        }

        /// <summary>Plays the clip once beside the source's own clip; playing while it lasts.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !CanPlay()) return;
            if (clip.length > 0f)
                oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        }
    }
}
