// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text, UIVertex and TextAnchor: state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;

        public static UIVertex simpleVert
        {
            get
            {
                var v = new UIVertex();
                v.color = new Color32(255, 255, 255, 255);
                return v;
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas
        {
            get
            {
                // Takes the nearest Canvas even when it is disabled, while Unity picks the nearest
                // one that is active and enabled.
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        /// <summary>
        /// Empty here, while Unity queues the graphic for a rebuild, so in this stub a change of
        /// color, sprite, texture or text triggers no further work.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        protected virtual void OnFillVBO(List<UIVertex> vbo) { }

        // Filters on this object and its parents (CanvasGroup.blocksRaycasts...) decide, as in Unity.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (ICanvasRaycastFilter filter in t.GetComponents<ICanvasRaycastFilter>())
                {
                    if (filter is Behaviour b && !b.enabled) continue;
                    if (filter is CanvasGroup group && group.ignoreParentGroups) stop = true;
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                if (stop) break;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        protected Text() { }

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }
    }
}
