// Stand-in for Unity's Graphics, Gizmos and IMGUI GUI (UnityEngine.CoreModule / IMGUIModule): drawing calls are no-ops, state is kept.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Unity renders source into dest, through mat's shader when one is given; these empty
        /// bodies leave dest unchanged.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
