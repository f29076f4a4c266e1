// Stand-in for Unity's RectTransform and RectTransformUtility (UnityEngine core/UI modules): rect maths on top of Transform.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        Vector2 ParentSize()
        {
            var p = parent as RectTransform;
            return p == null ? Vector2.zero : p.rect.size;
        }

        Vector2 AnchorReference()
        {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return new Vector2(pr.xMin + a.x * pr.width, pr.yMin + a.y * pr.height);
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize());
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; Vector2 r = AnchorReference(); return new Vector2(lp.x - r.x, lp.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Change(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Change(() => m_AnchorMax = value); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Change(() => m_SizeDelta = value); } }
        public Vector2 pivot { get { return m_Pivot; } set { Change(() => m_Pivot = value); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                Vector2 ap = anchoredPosition;
                Change(() => m_SizeDelta -= offset);
                anchoredPosition = ap + Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                Vector2 ap = anchoredPosition;
                Change(() => m_SizeDelta += offset);
                anchoredPosition = ap + Vector2.Scale(offset, m_Pivot);
            }
        }

        // Keeps this rect's and its children's anchored positions while anchors, pivot or size change, as Unity does.
        void Change(System.Action apply)
        {
            Rect before = rect;
            Vector2 ap = anchoredPosition;
            var kids = new List<KeyValuePair<RectTransform, Vector2>>();
            for (int i = 0; i < childCount; i++)
            {
                var c = GetChild(i) as RectTransform;
                if (c != null) kids.Add(new KeyValuePair<RectTransform, Vector2>(c, c.anchoredPosition));
            }
            apply();
            anchoredPosition = ap;
            foreach (var k in kids) k.Key.anchoredPosition = k.Value;
            if (rect != before) DimensionsChanged();
        }

        void DimensionsChanged()
        {
            if (gameObject.isAsset) return;
            if (gameObject.activeInHierarchy)
                foreach (var ui in GetComponents<UIBehaviour>()) ui.InternalRectTransformDimensionsChange();
            for (int i = 0; i < childCount; i++)
            {
                var c = GetChild(i) as RectTransform;
                if (c != null && (c.m_AnchorMin != c.m_AnchorMax)) c.DimensionsChanged();
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            // A null or short array throws here, whereas Unity logs an error and returns.
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 ap = anchoredPosition;
            Change(() =>
            {
                m_AnchorMin[axis] = anchor;
                m_AnchorMax[axis] = anchor;
                m_SizeDelta[axis] = size;
            });
            ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = ap;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        /// <summary>
        /// This always returns true and places the point at the rect's z through a depth
        /// conversion. Unity instead intersects the camera ray with the rect's plane, which differs
        /// for rotated rects, and returns false when the ray misses that plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect.position.z;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
                return true;
            }
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
            worldPoint.z = z;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            Vector3 l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
    }
}
