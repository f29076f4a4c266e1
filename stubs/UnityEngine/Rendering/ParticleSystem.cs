// Stand-in for Unity's ParticleSystem (UnityEngine.ParticleSystemModule): play state and emitted-particle count against scaled time; nothing is simulated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;

        private bool started;          // Play/Stop called at least once; before that playOnAwake decides
        private bool playing;
        private bool paused;
        private float startTime;
        private readonly List<float> deathTimes = new List<float>();

        private bool Playing => started ? playing : playOnAwake;

        public bool isPlaying
        {
            get
            {
                if (!Playing || paused || !gameObject.activeInHierarchy) return false;
                if (!loop && (Time.time - startTime) * playbackSpeed >= duration && particleCount == 0) return false;
                return true;
            }
        }

        public int particleCount
        {
            get
            {
                deathTimes.RemoveAll(t => t <= Time.time);
                return deathTimes.Count;
            }
        }

        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored here; Unity also plays the particle systems on child objects
        /// when it is true.
        /// </summary>
        public void Play(bool withChildren)
        {
            started = true;
            if (!paused) startTime = Time.time;
            playing = true;
            paused = false;
        }

        public void Stop() => Stop(true);
        /// <summary>
        /// As with Play, child systems are left alone here, unlike Unity.
        /// </summary>
        public void Stop(bool withChildren)
        {
            started = true;
            playing = false;
            paused = false;
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => deathTimes.Clear();

        public void Emit(int count)
        {
            float lifetime = playbackSpeed > 0f ? startLifetime / playbackSpeed : startLifetime;
            for (int i = 0; i < count; i++) deathTimes.Add(Time.time + lifetime);
        }
    }
}
