/*
 * Checks each frame whether targetTile has come within distanceTolerance of the slot, but only
 * after every slot in requiredSlots is completed. When it has, the tile's platform rigidbody is
 * frozen and tweened onto the slot over 0.25 seconds, and the tile component is disabled. The
 * required Condition is then marked complete before onSlotFilled fires. Completion is one-way:
 * once it is set, Update returns early on every later frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Condition))]
public class JigsawSlot : UIBehaviour
{
	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}
	
	[Tooltip("Select a DragPlatform which should be placed in the slot.")]
	public DragAndDropPlatform targetTile;

	protected bool _completed;

	[Tooltip("How much space can be between the center of tile and slot for tile to fit.")]
	public float distanceTolerance = 0.2f;

	[Tooltip("Which slots must be filled before this slot became active.")]
	public List<JigsawSlot> requiredSlots = new List<JigsawSlot> ();

	public bool completed {
		get { return _completed; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs ("onSlotFilled")]
	[SerializeField]
	protected TriggerEvent m_onSlotFilled = new TriggerEvent ();

	public TriggerEvent onSlotFilled {
		get { return m_onSlotFilled; }
		set { m_onSlotFilled = value; }
	}
	
	private void OnSlotFilled ()
	{
		GetComponent<Condition>().Complete();
		m_onSlotFilled.Invoke ();
	}
	
	private void Update ()
	{
		if (targetTile == null || _completed)
		{
			return;
		}
		
		// check required slots
		for (int i = 0; i < requiredSlots.Count; i ++)
		{
			if (!requiredSlots[i].completed)
			{
				return;
			}
		}
		
		// check distance to tile
		if (Vector2.Distance (transform.position, targetTile.transform.position) < distanceTolerance)
		{
			Rigidbody2D rb = targetTile.platform.masterRigidBody;
			
			// Made kinematic and stopped so physics cannot pull the tile away while it is tweened
			// in.
			rb.isKinematic = true;
			rb.velocity = Vector2.zero;
			
			targetTile.platform.transform.positionTo (0.25f, transform.position);
			
			targetTile.enabled = false;
			
			_completed = true;
			
			OnSlotFilled ();
		}
	}
}
