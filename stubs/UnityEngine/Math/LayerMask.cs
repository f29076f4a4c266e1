// Stand-in for Unity's LayerMask (UnityEngine.CoreModule): bit mask of layers with a fixed name table.
namespace UnityEngine
{
    [System.Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        // Unity's built-in layers plus the named layers the game's scripts look up.
        static readonly string[] names = BuildNames();
        static string[] BuildNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            n[8] = "TouchColliders";
            return n;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }
    }
}
