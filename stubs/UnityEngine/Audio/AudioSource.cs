// Stand-in for Unity's AudioSource (UnityEngine.AudioModule): play state kept against scaled time, no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float spatialBlend { get; set; }

        private bool playing;
        private bool paused;
        private float startTime;      // Time.time at which time 0 of the clip was (or would be) played
        private float pausedAt;

        /// <summary>
        /// Playback time follows scaled Time.time here, so Time.timeScale speeds up or freezes a
        /// clip, unlike Unity, where audio plays on regardless of timeScale.
        /// </summary>
        private float Elapsed => (paused ? pausedAt : Time.time) - startTime;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (clip == null) { playing = false; return false; }
                if (!loop && Elapsed * System.Math.Abs(pitch) >= clip.length) { playing = false; return false; }
                return true;
            }
        }

        // As in Unity, Play on a paused source resumes it.
        public void Play()
        {
            if (paused)
            {
                UnPause();
                return;
            }
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime += Time.time - pausedAt;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
