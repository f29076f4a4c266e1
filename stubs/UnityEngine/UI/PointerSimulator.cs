// Host/test API of the UI stand-in (no Unity counterpart): sends pointer down/up/click/drag/drop like Unity's input module would.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerSimulator
    {
        public const int MouseId = -1;

        static readonly Dictionary<int, PointerEventData> s_Data = new Dictionary<int, PointerEventData>();
        static readonly HashSet<int> s_Down = new HashSet<int>();
        static readonly SortedDictionary<int, Touch> s_Touches = new SortedDictionary<int, Touch>();

        internal static void ResetState()
        {
            s_Data.Clear();
            s_Down.Clear();
            s_Touches.Clear();
        }

        public static PointerEventData Find(int pointerId)
        {
            PointerEventData d;
            return s_Data.TryGetValue(pointerId, out d) ? d : null;
        }

        public static bool IsDown(int pointerId) { return s_Down.Contains(pointerId); }

        // ---- by screen point: the hit object comes from the EventSystem raycasters ----

        public static PointerEventData PointerDown(Vector2 screenPos, int pointerId = MouseId) { s_Down.Remove(pointerId); return Process(pointerId, screenPos, true, false, null); }
        public static PointerEventData PointerUp(Vector2 screenPos, int pointerId = MouseId) { return Process(pointerId, screenPos, false, false, null); }

        public static void Click(Vector2 screenPos, int pointerId = MouseId)
        {
            PointerDown(screenPos, pointerId);
            PointerUp(screenPos, pointerId);
        }

        // ---- on a given object: it is taken as hit, whatever the raycasters say ----

        public static PointerEventData PointerDown(GameObject target, int pointerId = MouseId) { return PointerDown(target, ScreenPositionOf(target), pointerId); }
        public static PointerEventData PointerDown(GameObject target, Vector2 screenPos, int pointerId = MouseId) { s_Down.Remove(pointerId); return Process(pointerId, screenPos, true, true, target); }
        public static PointerEventData PointerMove(GameObject target, Vector2 screenPos, int pointerId = MouseId) { return Process(pointerId, screenPos, IsDown(pointerId), true, target); }
        public static PointerEventData PointerUp(GameObject target, int pointerId = MouseId) { return PointerUp(target, ScreenPositionOf(target), pointerId); }
        public static PointerEventData PointerUp(GameObject target, Vector2 screenPos, int pointerId = MouseId) { return Process(pointerId, screenPos, false, true, target); }

        public static void Click(GameObject target, int pointerId = MouseId)
        {
            Vector2 p = ScreenPositionOf(target);
            PointerDown(target, p, pointerId);
            PointerUp(target, p, pointerId);
        }

        // Presses target at from, moves to `to` in `frames` steps (one EngineLoop frame after each step; 0 = one step, no frame),
        // releases over dropOn (or target).
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int frames = 1, GameObject dropOn = null, int pointerId = MouseId)
        {
            PointerDown(target, from, pointerId);
            int steps = Mathf.Max(frames, 1);
            for (int i = 1; i <= steps; i++)
            {
                PointerMove(target, Vector2.Lerp(from, to, (float)i / steps), pointerId);
                if (frames > 0) EngineLoop.Step();
            }
            PointerUp(dropOn != null ? dropOn : target, to, pointerId);
        }

        public static void Drop(GameObject dragged, GameObject dropOn, int frames = 1, int pointerId = MouseId)
        {
            Drag(dragged, ScreenPositionOf(dragged), ScreenPositionOf(dropOn), frames, dropOn, pointerId);
        }

        // The screen point of an object: a UI rect's centre, else its position through Camera.main.
        public static Vector2 ScreenPositionOf(GameObject go)
        {
            var rt = go.transform as RectTransform;
            Canvas canvas = rt == null ? null : go.GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                canvas.rootCanvas.UpdateRootRect();
                return RectTransformUtility.WorldToScreenPoint(canvas.ScreenCamera, rt.TransformPoint(rt.rect.center));
            }
            Camera cam = Camera.main;
            if (cam == null) return new Vector2(go.transform.position.x, go.transform.position.y);
            Vector3 s = cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(s.x, s.y);
        }

        // ---- the input module's work ----

        internal static void ProcessIfChanged(int pointerId, Vector2 screenPos, bool pressed)
        {
            PointerEventData d = Find(pointerId);
            // Unity's input module processes each pointer every frame, but here a pointer is
            // processed only when its pressed state or position changes. So hover changes caused
            // by objects moving under a still pointer are not reported.
            if (pressed == IsDown(pointerId) && (d == null ? !pressed : d.position == screenPos)) return;
            Process(pointerId, screenPos, pressed, false, null, false);
        }

        static PointerEventData Data(int pointerId)
        {
            PointerEventData d = Find(pointerId);
            EventSystem es = EventSystem.current;
            if (d == null || d.m_EventSystem != es)
            {
                d = new PointerEventData(es);
                d.pointerId = pointerId;
                // Every simulated pointer presses the left button. Unity's standalone input module
                // also reads the right and middle mouse buttons, so right- and middle-button
                // handlers never receive events here.
                d.button = PointerEventData.InputButton.Left;
                s_Data[pointerId] = d;
            }
            return d;
        }

        static RaycastResult Hit(PointerEventData d, bool forced, GameObject target)
        {
            var results = new List<RaycastResult>();
            EventSystem.Raycast(d, results);
            if (!forced) return results.Count > 0 ? results[0] : new RaycastResult();
            if (target == null) return new RaycastResult();
            foreach (var r in results)
                if (r.gameObject != null && IsUnder(r.gameObject.transform, target.transform)) return r;
            var hit = new RaycastResult();
            hit.gameObject = target;
            hit.module = GuessModule(target);
            return hit;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static BaseRaycaster GuessModule(GameObject target)
        {
            var active = BaseRaycaster.Active();
            if (target.transform is RectTransform)
            {
                Canvas c = target.GetComponentInParent<Canvas>();
                if (c != null)
                    foreach (var r in active)
                        if (r is GraphicRaycaster && r.gameObject == c.rootCanvas.gameObject) return r;
            }
            foreach (var r in active) if (r is PhysicsRaycaster) return r;
            return active.Count > 0 ? active[0] : null;
        }

        // Keeps Input in step with simulated pointers: mouse button 0 and position, or a touch per finger id.
        static void WriteInput(PointerEventData d, bool pressed)
        {
            if (d.pointerId == MouseId)
            {
                Input.SetMousePosition(new Vector3(d.position.x, d.position.y, 0f));
                Input.SetMouseButton(0, pressed);
                return;
            }
            if (d.pointerId < 0) return;
            if (pressed)
            {
                var t = new Touch();
                t.fingerId = d.pointerId;
                t.position = d.position;
                t.deltaPosition = d.delta;
                t.phase = IsDown(d.pointerId) ? TouchPhase.Moved : TouchPhase.Began;
                s_Touches[d.pointerId] = t;
            }
            else s_Touches.Remove(d.pointerId);
            Input.SetTouches(new List<Touch>(s_Touches.Values).ToArray());
        }

        static PointerEventData Process(int pointerId, Vector2 screenPos, bool pressed, bool forced, GameObject target, bool writeInput = true)
        {
            PointerEventData d = Data(pointerId);
            d.delta = screenPos - d.position;
            d.position = screenPos;
            if (writeInput) WriteInput(d, pressed);
            RaycastResult hit = Hit(d, forced, target);
            d.pointerCurrentRaycast = hit;
            GameObject go = hit.gameObject;
            bool wasDown = IsDown(pointerId);

            if (pressed && !wasDown)
            {
                s_Down.Add(pointerId);
                Press(d, go);
            }
            else if (!pressed && wasDown)
            {
                s_Down.Remove(pointerId);
                Release(d, go);
                if (pointerId >= 0) { ExitEnter(d, null); return d; }
            }
            ExitEnter(d, go);
            if (pressed) DragStep(d);
            return d;
        }

        static void Press(PointerEventData d, GameObject go)
        {
            d.eligibleForClick = true;
            d.delta = Vector2.zero;
            d.dragging = false;
            d.useDragThreshold = true;
            d.pressPosition = d.position;
            d.pointerPressRaycast = d.pointerCurrentRaycast;

            EventSystem es = EventSystem.current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, d);

            if (d.pointerEnter != go) ExitEnter(d, go);

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);

            float time = Time.unscaledTime;
            if (pressed != null && pressed == d.lastPress && time - d.clickTime < 0.3f) d.clickCount++;
            else d.clickCount = 1;
            d.clickTime = time;

            d.pointerPress = pressed;
            d.rawPointerPress = go;
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.initializePotentialDrag);
        }

        static void Release(PointerEventData d, GameObject go)
        {
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            else if (d.pointerDrag != null && d.dragging)
                ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.dropHandler);

            d.eligibleForClick = false;
            d.pointerPress = null;
            d.rawPointerPress = null;
            if (d.pointerDrag != null && d.dragging)
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            d.dragging = false;
            d.pointerDrag = null;
        }

        static void DragStep(PointerEventData d)
        {
            if (!d.IsPointerMoving() || d.pointerDrag == null) return;
            if (!d.dragging)
            {
                EventSystem es = EventSystem.current;
                float threshold = es == null ? 5f : es.pixelDragThreshold;
                if (!d.useDragThreshold || (d.pressPosition - d.position).sqrMagnitude >= threshold * threshold)
                {
                    ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                    d.dragging = true;
                }
            }
            if (d.dragging && d.pointerDrag != null)
            {
                if (d.pointerPress != d.pointerDrag)
                {
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                    d.eligibleForClick = false;
                    d.pointerPress = null;
                    d.rawPointerPress = null;
                }
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
            }
        }

        static void ExitEnter(PointerEventData d, GameObject newEnter)
        {
            if (newEnter == null || d.pointerEnter == null)
            {
                foreach (var h in d.hovered) ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
                d.hovered.Clear();
                if (newEnter == null) { d.pointerEnter = null; return; }
            }
            if (d.pointerEnter == newEnter) return;

            Transform common = null;
            for (Transform a = d.pointerEnter == null ? null : d.pointerEnter.transform; a != null && common == null; a = a.parent)
                if (IsUnder(newEnter.transform, a)) common = a;

            if (d.pointerEnter != null)
                for (Transform t = d.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler);
                    d.hovered.Remove(t.gameObject);
                }

            d.pointerEnter = newEnter;
            for (Transform t = newEnter.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler);
                d.hovered.Add(t.gameObject);
            }
        }
    }
}
