using UnityEngine;

/* 
 * Spawnable is the script that must be attached to every character that can be spawned, have methods like "OnSpawn" etc,
 * to do tasks when it is spawned, we can put the logic of spawning, deactivating and activating the characters in that script
 * 
 * Spawner instantiates or activates (if usePool is true) the objects. 
 * eg. In a game, there're lots of enemies flying towards the player, we can use that script to create some instances of an enemy object 
 * and activate one by one with the spawnByTime value (the time between the activation of each enemy)
*/

public class Spawner : MonoBehaviour{

    public Spawnable prefabObject; // the character that will be instantiated
    public bool usePool;
    public ObjectPool pool;
    public float spawnByTime; // spawn enemies at each spawnByTime seconds
    private float spawnByTimeCounter;
    public Transform spawnPoint;

    public int poolInstanceCount = 10;

	private void Awake(){
        if(usePool){
            // With a pool, nothing is placed in the scene at Awake; instances only appear through
            // later Spawn calls.
            pool = new ObjectPool(prefabObject, transform, poolInstanceCount, this);
        }else{
            // The prefab itself is deactivated here, so every later Instantiate copies an inactive
            // object until Spawn sets its state.
            prefabObject.spawner = this; // the object that will be spawned can find the spawner
            bool active = prefabObject.gameObject.activeSelf;
            prefabObject.gameObject.SetActive(false); // we don't want the object to be activated before instantiated
            // One copy is spawned at startup, keeping the active state the prefab had in the
            // scene.
            Spawn(active);
        }
    }
    
    private void Update(){
        // spawn by time:
        if(spawnByTime > 0){
            spawnByTimeCounter += Time.deltaTime;
            // if we have to spawn the object now:
            if(spawnByTimeCounter > spawnByTime){
                Spawn();
                // Subtracting the interval instead of resetting to zero keeps the leftover time,
                // so the average spacing stays at spawnByTime even with uneven frames.
                spawnByTimeCounter -= spawnByTime;
            }
        }
    }
    
    // spawns the object at the spawnPosition
    public void Spawn(){
        Spawn(true);
    }
    
    // spawns the object at the spawnPosition
    // setActive: activate spawned object or not
    public void Spawn(bool setActive){
        if(usePool){
            pool.SpawnObject(spawnPoint);
            return;
        }
        // Parenting happens after positioning with worldPositionStays true, so the copy keeps its
        // world position under this spawner.
        Spawnable so = (Spawnable)GameObject.Instantiate(prefabObject);
        so.name = prefabObject.name;
        so.transform.position = spawnPoint.position;
        so.transform.SetParent(transform, true);
        so.spawner = this;
        so.gameObject.SetActive(setActive);
        // OnSpawn runs even when setActive is false, so it must not depend on the object being
        // active.
        so.OnSpawn();
    }
}
