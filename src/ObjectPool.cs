using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of a Spawnable under a parent and hands them out again, so spawning
/// does not instantiate each time. Copies are made from the prefab when the pool runs empty.
/// </summary>
public class ObjectPool
{
    protected Spawnable _prefab;
    protected Transform _parent;
    protected Spawner _spawner;
    protected Stack<Spawnable> _pooled = new Stack<Spawnable>();

    public ObjectPool(Spawnable prefab, Transform parent, int count, Spawner spawner)
    {
        _prefab = prefab;
        _parent = parent;
        _spawner = spawner;

        for (int i = 0; i < count; i++)
        {
            _pooled.Push(CreateObject());
        }
    }

    protected Spawnable CreateObject()
    {
        // The prefab is deactivated while copied, so the pooled copies get no messages until spawned.
        bool active = _prefab.gameObject.activeSelf;
        _prefab.gameObject.SetActive(false);
        Spawnable so = (Spawnable)Object.Instantiate(_prefab);
        _prefab.gameObject.SetActive(active);

        so.name = _prefab.name;
        so.transform.SetParent(_parent, true);
        so.objectPool = this;
        so.spawner = _spawner;
        return so;
    }

    public void SpawnObject(Transform spawnPoint)
    {
        Spawnable so = _pooled.Count > 0 ? _pooled.Pop() : CreateObject();
        so.transform.position = spawnPoint.position;
        so.gameObject.SetActive(true);
        so.OnSpawn();
    }

    public void DestroyObject(Spawnable so)
    {
        so.gameObject.SetActive(false);
        _pooled.Push(so);
    }
}
