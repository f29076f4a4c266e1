using UnityEngine;
using System.Collections.Generic;

/**
	Internal updater, just an instance of this is needed for the tween
**/
public class TinyTweenMotor : MonoBehaviour {
	
	[System.NonSerialized]
	public List<TinyTween> tweens = new List<TinyTween>();
	
	void Awake()
	{
		// Survives scene loads so tweens keep updating; the static motor reference would otherwise
		// point to a destroyed object.
		DontDestroyOnLoad( this.gameObject );
	}
	
	void Update()
	{
		for(int i=0;i<tweens.Count;i++)
		{
			if (tweens[i]==null)
				continue;

			if( tweens[i].paused )
				continue;

			// Tweens of disabled or inactive owners are held frozen rather than removed.
			if( tweens[i].target!=null && !tweens[i].target.isActiveAndEnabled )
				continue;

			tweens[i].Update ();
		}
	}
}
