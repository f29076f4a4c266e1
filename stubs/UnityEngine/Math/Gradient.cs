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
                if (time <= ck[0].time) c = ck[0].color;
                else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
                else
                    for (int i = 0; i < ck.Length - 1; i++)
                        if (time <= ck[i + 1].time)
                        {
                            float span = ck[i + 1].time - ck[i].time;
                            c = Color.Lerp(ck[i].color, ck[i + 1].color, span > 0f ? (time - ck[i].time) / span : 1f);
                            break;
                        }
            }
            float a = 1f;
            var ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                if (time <= ak[0].time) a = ak[0].alpha;
                else if (time >= ak[ak.Length - 1].time) a = ak[ak.Length - 1].alpha;
                else
                    for (int i = 0; i < ak.Length - 1; i++)
                        if (time <= ak[i + 1].time)
                        {
                            float span = ak[i + 1].time - ak[i].time;
                            a = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, span > 0f ? (time - ak[i].time) / span : 1f);
                            break;
                        }
            }
            c.a = a;
            return c;
        }
    }
}
