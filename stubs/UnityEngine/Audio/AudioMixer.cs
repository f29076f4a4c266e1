// Stand-in for Unity's UnityEngine.Audio mixer types (AudioModule): exposed parameters kept, groups by name.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public List<string> groups = new List<string> { "Master" };

        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> groupObjects = new Dictionary<string, AudioMixerGroup>();

        /// <summary>
        /// SetFloat accepts any name and returns true, and GetFloat knows only names set here,
        /// unlike Unity, which answers only for parameters the mixer exposes.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            foreach (var g in groups)
            {
                if (!string.IsNullOrEmpty(subPath) && g.IndexOf(subPath, System.StringComparison.OrdinalIgnoreCase) < 0) continue;
                if (!groupObjects.TryGetValue(g, out var group))
                    groupObjects[g] = group = new AudioMixerGroup { name = g, audioMixer = this };
                found.Add(group);
            }
            return found.ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
