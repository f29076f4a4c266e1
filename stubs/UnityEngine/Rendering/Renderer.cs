// Stand-in for Unity's Renderer, MeshRenderer and SpriteRenderer (UnityEngine.CoreModule): material and sorting state; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }

        public Material[] sharedMaterials { get; set; } = new Material[0];
        public string sortingLayerName { get; set; } = "Default";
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

        public Material[] materials
        {
            get
            {
                var mats = sharedMaterials;
                for (int i = 0; i < mats.Length; i++)
                    if (mats[i] != null && mats[i].instanceOwner != this)
                        mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)", instanceOwner = this };
                return (Material[])mats.Clone();
            }
            set => sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // Local bounds from the MeshFilter's mesh (or a sprite's), moved by the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local;
                var mf = GetComponent<MeshFilter>();
                var sr = this as SpriteRenderer;
                if (mf != null && mf.sharedMesh != null) local = mf.sharedMesh.bounds;
                else if (sr != null && sr.sprite != null) local = sr.sprite.bounds;
                else return new Bounds(transform.position, Vector3.zero);
                var m = transform.localToWorldMatrix;
                var min = local.min;
                var max = local.max;
                var b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }

        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
}
