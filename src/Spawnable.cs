/*
 * Links a spawned object to its pool and spawner and fires onSpawn and onDestroy. Destroy returns
 * the object to objectPool if one is set and fires onDestroy directly. Otherwise Unity destroys
 * the GameObject, and OnDestroy fires the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class Spawnable : MonoBehaviour 
{
	[HideInInspector]
	public ObjectPool objectPool;
	[HideInInspector]
	public Spawner spawner;

	[System.Serializable] public class TriggerEvent: UnityEvent{};
	
    [SerializeField]
    [FormerlySerializedAs("onSpawn")]
    protected TriggerEvent m_onSpawn = new TriggerEvent();

    public TriggerEvent onSpawn { get { return m_onSpawn; } set { m_onSpawn = value; } }

    [SerializeField]
    [FormerlySerializedAs("onDestroy")]
    protected TriggerEvent m_onDestroy = new TriggerEvent();

    public TriggerEvent onDestroy { get { return m_onDestroy; } set { m_onDestroy = value; } }

	public void OnSpawn()
	{
		m_onSpawn.Invoke ();
	}

	public void Destroy()
	{
		if (objectPool != null)
		{
			objectPool.DestroyObject (this);
			m_onDestroy.Invoke ();
		}
		else
		{
			GameObject.DestroyObject (this.gameObject);
		}
	}




	void OnDestroy()
	{
		m_onDestroy.Invoke ();

	}
}
