// Stand-in for Unity's BaseRaycaster, PhysicsRaycaster, Physics2DRaycaster and GraphicRaycaster: screen point to hit objects.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        internal static List<BaseRaycaster> Active()
        {
            s_Raycasters.RemoveAll(r => r == null);
            return s_Raycasters.FindAll(r => r.IsActive());
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }

    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;

        protected PhysicsRaycaster() { }

        public override Camera eventCamera { get { return GetComponent<Camera>(); } }
        public int finalEventMask { get { Camera c = eventCamera; return c == null ? -1 : c.cullingMask & m_EventMask; } }

        // No 3D physics here: nothing is hit.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : PhysicsRaycaster
    {
        protected Physics2DRaycaster() { }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera cam = eventCamera;
            if (cam == null) return;
            Vector3 p = eventData.position;
            p.z = -cam.transform.position.z;
            Vector3 world = cam.ScreenToWorldPoint(p);
            // Hits are colliders overlapping the world point under the screen position. Unity's
            // Physics2DRaycaster casts a ray instead and also fills sortingLayer and sortingOrder
            // from the hit's renderer, which stay unset here.
            Collider2D[] hits = Physics2D.OverlapPointAll(new Vector2(world.x, world.y), finalEventMask, float.NegativeInfinity, float.PositiveInfinity);
            foreach (var col in hits)
            {
                var r = new RaycastResult();
                r.gameObject = col.gameObject;
                r.module = this;
                r.distance = Mathf.Abs(col.transform.position.z - cam.transform.position.z);
                r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // UI objects are hit by their rect on screen; later siblings are on top.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }

        Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera { get { Canvas c = canvas; return c == null ? null : c.ScreenCamera; } }
        public override int sortOrderPriority { get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : int.MinValue; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            c.rootCanvas.UpdateRootRect();
            Camera cam = eventCamera;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.canvas != c) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!g.Raycast(eventData.position, cam)) continue;
                var r = new RaycastResult();
                r.gameObject = g.gameObject;
                r.module = this;
                r.distance = 0f;
                // Depth is the graphic's index in GetComponentsInChildren order, and results stay
                // in that order. Unity uses each graphic's canvas render depth and sorts hits
                // deepest first.
                r.depth = i;
                r.sortingOrder = c.sortingOrder;
                r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }
    }
}
