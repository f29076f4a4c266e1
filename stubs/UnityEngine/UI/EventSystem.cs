// Stand-in for Unity's UnityEngine.EventSystems.EventSystem, BaseInputModule, PointerInputModule (its mouse button ids) and StandaloneInputModule: selection, raycasts, Input turned into pointer events each Update,
// and the arrow keys and Return into Move and Submit events on the selected object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] int m_DragThreshold = 5;

        GameObject m_CurrentSelected;
        BaseInputModule m_CurrentInputModule;
        bool m_SelectionGuard;

        protected EventSystem() { }

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                int i = s_Systems.IndexOf(value);
                if (i < 0) return;
                s_Systems.RemoveAt(i);
                s_Systems.Insert(0, value);
            }
        }

        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call made from a select or deselect handler is dropped here without a
            // message, while Unity logs an error before returning.
            if (m_SelectionGuard) return;
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        internal static void Raycast(PointerEventData eventData, List<RaycastResult> results)
        {
            results.Clear();
            foreach (var r in BaseRaycaster.Active())
                r.Raycast(eventData, results);
            results.Sort(Compare);
        }

        static int Compare(RaycastResult a, RaycastResult b)
        {
            // Unity also ranks results from different modules by their event cameras' depth before
            // these priorities, and by sorting layer before sortingOrder; this stub skips both.
            if (a.module != b.module && a.module != null && b.module != null)
            {
                if (a.module.sortOrderPriority != b.module.sortOrderPriority)
                    return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (a.module.renderOrderPriority != b.module.renderOrderPriority)
                    return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
            }
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            if (a.depth != b.depth) return b.depth.CompareTo(a.depth);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = null;
            foreach (var m in GetComponents<BaseInputModule>())
                if (m.IsActive()) { module = m; break; }
            // On a switch Unity calls DeactivateModule on the old module and lets modules ask to
            // activate; here the first active module takes over at once and none is deactivated.
            if (module != m_CurrentInputModule)
            {
                m_CurrentInputModule = module;
                if (module != null) module.ActivateModule();
            }
            if (m_CurrentInputModule != null) m_CurrentInputModule.Process();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        public virtual void ActivateModule()
        {
            var es = eventSystem;
            if (es != null && es.currentSelectedGameObject == null && es.firstSelectedGameObject != null)
                es.SetSelectedGameObject(es.firstSelectedGameObject, new BaseEventData(es));
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
    }

    public class StandaloneInputModule : PointerInputModule
    {
        readonly HashSet<int> m_Touches = new HashSet<int>();

        protected StandaloneInputModule() { }

        public override void Process()
        {
            var seen = new HashSet<int>();
            foreach (var t in Input.touches)
            {
                bool down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                seen.Add(t.fingerId);
                if (down) m_Touches.Add(t.fingerId);
                PointerSimulator.ProcessIfChanged(t.fingerId, t.position, down);
            }
            foreach (int id in new List<int>(m_Touches))
            {
                if (seen.Contains(id)) continue;
                PointerEventData d = PointerSimulator.Find(id);
                PointerSimulator.ProcessIfChanged(id, d == null ? Vector2.zero : d.position, false);
                m_Touches.Remove(id);
            }
            if (seen.Count == 0)
            {
                Vector3 mp = Input.mousePosition;
                PointerSimulator.ProcessIfChanged(-1, new Vector2(mp.x, mp.y), Input.GetMouseButton(0));
            }
            // Unity reads the Horizontal, Vertical, Submit and Cancel input axes with a key repeat
            // delay; this stub reads only fresh presses of the arrow keys, Return and keypad
            // Enter, and never sends Cancel.
            GameObject selected = eventSystem.currentSelectedGameObject;
            var move = new AxisEventData(eventSystem);
            if (Input.GetKeyDown(KeyCode.LeftArrow)) move.moveDir = MoveDirection.Left;
            else if (Input.GetKeyDown(KeyCode.RightArrow)) move.moveDir = MoveDirection.Right;
            else if (Input.GetKeyDown(KeyCode.UpArrow)) move.moveDir = MoveDirection.Up;
            else if (Input.GetKeyDown(KeyCode.DownArrow)) move.moveDir = MoveDirection.Down;
            if (move.moveDir != MoveDirection.None)
                ExecuteEvents.Execute(selected, move, ExecuteEvents.moveHandler);
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                ExecuteEvents.Execute(selected, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
        }
    }
}
