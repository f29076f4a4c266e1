/*
 * Moves a turtle platform in response to coconuts, using trigger handlers wired from colliders.
 * CocosWater makes a completed coconut drift at coconutSpeed and adds it to coconuts, and
 * AddToMouth collects coconuts in mouth. CocosEat, EatAllInMouth, CocosDestroy and CocosTrigger
 * respawn coconuts through their spawner. While moveToPosition allows movement, Update sends the
 * turtle toward target when any coconut is drifting and back to its own transform when none are.
 * Destroyed entries are pruned from coconuts each frame.
 */
using UnityEngine;
using System.Collections.Generic;

[SelectionBase]
public class OceanTurtle : MonoBehaviour
{
	public MovePlatformToPosition moveToPosition;
	public Transform target;
	public float coconutSpeed = 0.6f;
	public List<Spawnable> coconuts = new List<Spawnable>();
	public List<Spawnable> mouth = new List<Spawnable>();
	void Update ()
	{
		if (moveToPosition.canMove)
		{		
			// The target changes only on these transitions, not every frame.
			if (coconuts.Count > 0 && !moveToPosition.moving)
			{
				TurtleMove();
			}
			else if (coconuts.Count == 0 && moveToPosition.moving)
			{
				TurtleStop();
			}
		}
			
		for (int i = 0; i < coconuts.Count; i++)
		{
			if (coconuts[i] == null)
			{
				// Unity's == null is true for destroyed objects; i-- keeps the index on the
				// element shifted into the removed slot.
				coconuts.RemoveAt(i--);		
			}
		}
	}

	/// <summary>
	/// Completed coconuts are left alone; any other is replaced by a fresh spawn and destroyed.
	/// </summary>
	public void CocosTrigger (Spawnable cocos)
	{
		// disable finished
		if (cocos.GetComponent<Condition>().completed)
		{
			return;
		}

		// respawn
		cocos.spawner.Spawn();

		if (coconuts.Contains(cocos))
		{
			coconuts.Remove(cocos);
		}
		cocos.Destroy();
	}
	
	bool IsCocos (Collider2D collider)
	{	
		// The coconut needs a Spawnable, a Condition and a CorePlatform, all on the collider's
		// attached rigidbody.
		if (collider.attachedRigidbody.GetComponent<Spawnable> () != null && collider.attachedRigidbody.GetComponent<Condition>() != null
		    && collider.attachedRigidbody.GetComponent<CorePlatform>())
		{
			return true;
		}
		return false;
	}
	
	public void CocosDestroy (Collider2D collider)
	{
		if (!IsCocos(collider))
		{
			
			return;
		}
		
		Spawnable cocos = collider.attachedRigidbody.GetComponent<Spawnable> ();
		RespawnCocos (cocos);
	}

	/// <summary>
	/// Spawns the replacement before destroying the old coconut; null input does nothing.
	/// </summary>
	protected void RespawnCocos (Spawnable cocos)
	{
		if (cocos == null) 
		{
			return;
		}

		coconuts.Remove (cocos);
		cocos.spawner.Spawn();
		cocos.Destroy();
	}
	
	public void CocosEat (Collider2D collider)
	{
		if (!IsCocos(collider))
		{
			return;
		}
		
		Spawnable cocos = collider.attachedRigidbody.GetComponent<Spawnable> ();
		Condition condition = collider.attachedRigidbody.GetComponent<Condition>();
		
		if (!condition.completed)
		{
			return;
		}
		
		RespawnCocos (cocos);
	}

	/// <summary>
	/// Zeroes the coconut's velocity. mouth is not checked for duplicates.
	/// </summary>
	public void AddToMouth(Collider2D collider)
	{
		if (!moveToPosition.canMove)
		{
			return;
		}
	
		if (!IsCocos(collider))
		{		
			return;
		}

		
		Spawnable cocos = collider.attachedRigidbody.GetComponent<Spawnable> ();
		
		cocos.GetComponent<CorePlatform>().velocity = Vector2.zero;
		mouth.Add(cocos);;
	}

	public void EatAllInMouth ()
	{
		if (mouth == null || mouth.Count == 0)
		{
			return;
		}

		Spawnable cocos;
		for (int i = 0; i < mouth.Count; i++)
		{
			cocos = mouth[i];

			if (cocos == null)
			{
				mouth.RemoveAt(i--);
			}
			else
			{
				Condition condition = cocos.GetComponent<Condition>();

				// Coconuts whose Condition is not completed stay in mouth for a later call.
				if (!condition.completed)
				{
					continue;
				}

				// Removed before respawning, with i-- so the next entry is not skipped.
				mouth.RemoveAt(i--);
				RespawnCocos(cocos);
			}

		}
	}
	
	public void CocosWater (Collider2D collider)
	{
		if (!moveToPosition.canMove)
		{
			return;
		}

		if (!IsCocos(collider))
		{
			
			return;
		}
		
		Spawnable cocos = collider.attachedRigidbody.GetComponent<Spawnable> ();
		
		cocos.GetComponent<OceanTurtleCoconut>().FallInWater();
		
		Condition condition = collider.attachedRigidbody.GetComponent<Condition>();
		
		// attach to turtle
		collider.attachedRigidbody.transform.SetParent (transform.parent);

		if (!condition.completed)
		{
			return;
		}
		// With no gravity and a constant horizontal velocity the coconut drifts. Adding it to
		// coconuts makes Update start the turtle.
		collider.attachedRigidbody.gravityScale = 0;
		collider.attachedRigidbody.GetComponent<CorePlatform>().velocity = new Vector2(coconutSpeed, 0);
		
		coconuts.Add(cocos);
	}

	public void TurtleMove ()
	{
		moveToPosition.target = target;
	}

	public void TurtleStop ()
	{
		moveToPosition.target = transform;
	}

}
