// Stand-in for Unity's Canvas, CanvasGroup and ICanvasRaycastFilter (UnityEngine.UI module): state, root canvas sized to the screen.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;

        public bool isRootCanvas => rootCanvas == this;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        // The camera that maps this canvas to the screen, null for an overlay canvas.
        internal Camera ScreenCamera
        {
            get
            {
                Canvas root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }

        void OnEnable() { UpdateRootRect(); }
        void Update() { UpdateRootRect(); }

        // A root screen-space canvas covers the screen, as Unity drives it.
        internal void UpdateRootRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            // Without a camera the rect is left as it is here, while Unity lays out a camera-mode
            // canvas that has no camera as an overlay.
            if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera == null) return;
            float sf = scaleFactor <= 0f ? 1f : scaleFactor;
            Vector2 size = new Vector2(Screen.width / sf, Screen.height / sf);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            Vector3 pos;
            float scale;
            if (renderMode == RenderMode.ScreenSpaceOverlay)
            {
                pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                scale = sf;
            }
            else
            {
                float d = planeDistance;
                pos = worldCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, d));
                Vector3 a = worldCamera.ScreenToWorldPoint(new Vector3(0f, 0f, d));
                Vector3 b = worldCamera.ScreenToWorldPoint(new Vector3(0f, 1f, d));
                scale = (b - a).magnitude * sf;
            }
            if (rt.position != pos) rt.position = pos;
            Vector3 s = new Vector3(scale, scale, scale);
            if (rt.localScale != s) rt.localScale = s;
        }
    }

    public class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }
}
