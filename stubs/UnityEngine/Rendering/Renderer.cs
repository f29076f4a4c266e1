// Stand-in for Unity's Renderer, MeshRenderer and SpriteRenderer (UnityEngine.CoreModule): material and sorting state; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }

        public Material[] sharedMaterials { get; set; } = new Material[0];
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        // Like Unity, the first read clones the shared material for this renderer alone.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null || m.instanceOwner == this) return m;
                var clone = new Material(m) { name = m.name + " (Instance)" };
                clone.instanceOwner = this;
                sharedMaterial = clone;
                return clone;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
