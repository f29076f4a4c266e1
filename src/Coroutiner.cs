/*
 * Runs coroutines on a host object that is created on first use and kept across scenes, so code
 * without its own MonoBehaviour can start them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class Coroutiner : MonoBehaviour
{
	static Coroutiner Instance;
 
	void Awake(){
		DontDestroyOnLoad(gameObject);
 
		if(Instance!=null){
			Destroy(this.gameObject);
		}
	}
 
	public static void Add(IEnumerator coroutine){
		// Creates the host on first use; StopAll does nothing before that.
		GetIstance();
 
		Instance.StartCoroutine(coroutine);
	}
	
	public static void StopAll(){
		if(Instance == null) return;
		Instance.StopAllCoroutines();
	}
 
	static Coroutiner GetIstance(){
		if(Instance==null){
			GameObject Container = new GameObject("Coroutiner");
			Instance = Container.AddComponent<Coroutiner>();
		}
		return Instance;
	}
}
