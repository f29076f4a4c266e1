// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: MonoBehaviour base with the protected virtual messages UI scripts override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        internal void InternalRectTransformDimensionsChange() { OnRectTransformDimensionsChange(); }
    }
}
