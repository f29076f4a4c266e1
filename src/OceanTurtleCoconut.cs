/*
 * Plays audioClipWater at the coconut's position with AudioSource.PlayClipAtPoint, then raises
 * onFallInWater. OceanTurtle.CocosWater calls FallInWater.
 */
using UnityEngine;
using UnityEngine.Events;

public class OceanTurtleCoconut : MonoBehaviour
{
    public AudioClip audioClipWater;
    
	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onFallInWater")]
	[SerializeField]
	protected TriggerEvent m_onFallInWater = new TriggerEvent ();
	public TriggerEvent onFallInWater {
		get {
			return m_onFallInWater;
		}
		set { m_onFallInWater = value; }
	}

	public void FallInWater()
	{
        AudioSource.PlayClipAtPoint(audioClipWater, transform.position);
		m_onFallInWater.Invoke ();
	}
}
