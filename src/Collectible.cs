/*
 * A pickup that deactivates itself on load when the save already holds its asset, unless debug
 * mode is on. Collect records the asset through GameAsset, which also checks achievements and
 * saves. It then plays the sound and notifies the inspector event and the static listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class Collectible : UIBehaviour
{
    /// <summary>
    /// Static, so subscribers hear every collectible's pickup; the instance is passed along to tell
    /// them apart.
    /// </summary>
    public static System.Action<Collectible> OnCollect;

    public GUIDAsset collectibleAsset;

    public AudioClip collectSound;
    public AudioSource audioSource;

    [UnityEngine.Serialization.FormerlySerializedAs("onCollect")][SerializeField] protected CollectEvent m_onCollect = new CollectEvent();

    public CollectEvent onCollect { get { return m_onCollect; } set { m_onCollect = value; } }

    protected override void Awake()
    {
        base.Awake();

        bool collected = GameAsset.Instance.SaveHasCollectible(collectibleAsset);
        if(collected && !SaveManager.debugMode) gameObject.SetActive(false);
    }

    public void Collect()
    {
        GameAsset.Instance.SaveAddCollectible(collectibleAsset);

        audioSource.clip = collectSound;
        audioSource.Play();

        m_onCollect.Invoke();

        if(OnCollect != null) OnCollect(this);
    }

    [System.Serializable]
    public class CollectEvent : UnityEvent {}
}
