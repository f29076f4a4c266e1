// Stand-in for Unity's Texture, Texture2D, RenderTexture and their enums (UnityEngine.CoreModule): sizes and pixels kept; nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        private Color32[] pixels;

        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        // A texture loaded as an asset may have had its size set after construction.
        private Color32[] Pixels
        {
            get
            {
                int n = System.Math.Max(0, width * height);
                if (pixels == null || pixels.Length != n)
                {
                    pixels = new Color32[n];
                    for (int i = 0; i < n; i++) pixels[i] = new Color32(205, 205, 205, 255);
                }
                return pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
        }

        /// <summary>
        /// Apply does nothing here; Unity uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Nothing is rendered, so the screen (or active RenderTexture) reads back as opaque black.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Gives raw RGB bytes, three per pixel, with no JPEG encoding, and quality is ignored;
        /// Unity returns JPEG-encoded file data.
        /// </summary>
        public byte[] EncodeToJPG(int quality)
        {
            var p = Pixels;
            var bytes = new byte[p.Length * 3];
            for (int i = 0; i < p.Length; i++)
            {
                bytes[i * 3] = p[i].r;
                bytes[i * 3 + 1] = p[i].g;
                bytes[i * 3 + 2] = p[i].b;
            }
            return bytes;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool generateMips { get; set; }
        private bool created;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public bool Create() => created = true;
        public void Release() => created = false;
        public bool IsCreated() => created;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // A new texture every call here; Unity can hand back a pooled one that was released
            // earlier.
            return new RenderTexture(width, height, depthBuffer, format, readWrite);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null) temp.Release();
        }
    }
}
