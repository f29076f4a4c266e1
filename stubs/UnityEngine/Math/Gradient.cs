// Stand-in for Unity's Gradient and its colour/alpha keys (UnityEngine.CoreModule): linear key blend.
namespace UnityEngine
{
    [System.Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [System.Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [System.Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            var ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                float s = Locate(ck, k => k.time, time, out int i, out int j);
                // Colour and alpha keys always blend linearly between neighbours. This stub has no
                // gradient mode, unlike Unity, whose Fixed mode steps from key to key.
                c = Color.Lerp(ck[i].color, ck[j].color, s);
            }
            float a = 1f;
            var ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                float s = Locate(ak, k => k.time, time, out int i, out int j);
                a = Mathf.Lerp(ak[i].alpha, ak[j].alpha, s);
            }
            c.a = a;
            return c;
        }

        // The keys i and j around `time` (one key twice before the first or after the last) and how far it is from i to j.
        static float Locate<T>(T[] keys, System.Func<T, float> timeOf, float time, out int i, out int j)
        {
            i = j = 0;
            if (time <= timeOf(keys[0])) return 0f;
            i = j = keys.Length - 1;
            if (time >= timeOf(keys[i])) return 0f;
            for (i = 0; time > timeOf(keys[i + 1]); i++) { }
            j = i + 1;
            float span = timeOf(keys[j]) - timeOf(keys[i]);
            return span > 0f ? (time - timeOf(keys[i])) / span : 1f;
        }
    }
}
